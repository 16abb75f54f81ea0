/*
 * Version manifest read from JSON with JsonUtility: config, hotfix and bundle numbers plus a list
 * of per-app entries. Parse and LoadFromPath return null for empty text, a missing file or a parse
 * exception. Callers look up an entry with GetVersionInfo, then ask it whether a given app version
 * is below its minimum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game {
    [Serializable]
    public class BootVersion {
        public int ConfigVersion = 1;
        public int HotfixVersion = 1;
        public int BundleVersion = 1;
        public List<AppVersionInfo> Versions;
        /// <summary>
        /// A parse exception is written to the console and swallowed, so callers see null rather
        /// than an exception.
        /// </summary>
        public static BootVersion Parse(string json) {
            if (string.IsNullOrEmpty(json)) {
                return null;
            }
            BootVersion bootVersion = null;
            try {
                bootVersion = JsonUtility.FromJson<BootVersion>(json);
            } catch (Exception ex) {
                Console.WriteLine(ex);
            }
            return bootVersion;
        }
        public static BootVersion LoadFromPath(string path) {
            if (Storage.Exists(path)) {
                return BootVersion.Parse(Storage.LoadText(path));
            }
            return null;
        }

        public string ToJson() {
            return JsonUtility.ToJson(this);
        }

        public AppVersionInfo GetVersionInfo(string name) {
            if (this.Versions == null || this.Versions.Count == 0) {
                return null;
            }
            // Returns the first entry whose name matches and ignores any later duplicates; returns
            // null when there is no match.
            return this.Versions.FirstOrDefault((AppVersionInfo c) => {
                return c.name == name;
            });
        }
    }

    [Serializable]
    public class AppVersionInfo {
        public string name;
        public string storeUrl;
        public string minVersion = "0.0.0";
        public string maxVersion = "99.99.99";

        public bool IsNeedForceUpgrade(string version) {
            // Compares numerically by component: version "1.2.0" against minVersion "1.10.0" gives
            // true, because 2 < 10. System.Version needs at least major.minor, so a one-part
            // string such as "1" throws here.
            return !string.IsNullOrEmpty(version) && !string.IsNullOrEmpty(this.minVersion) && new Version(version) < new Version(this.minVersion);
        }
    }
}
