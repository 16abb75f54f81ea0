/*
 * Loads the game's configuration text at boot. Startup acts only when GNet reports no network: it
 * starts OnOfflineMode as a coroutine, which reads the config file from persistent storage (or
 * uses an empty string), saves that text back, exposes it through GameConfigData and then runs the
 * caller's coroutine to completion. File locations come from Storage.GetPersistentPath applied to
 * the static file names.
 */
using SYROTO.Runtime.Network;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Game {
    public class BootLoader : MonoBehaviour {
        public static int NetworkTimeout = 15;
        public static string VersionFileName = "Version.txt";
        public static string GameConfigName = "Config/GameConfig.json";

        /// <summary>
        /// Returns the same fixed path on every platform, unlike AppPlatformName, which checks the
        /// runtime platform.
        /// </summary>
        public static string GameBundleName {
            get {
                return "bundle/Android";
            }
        }
        public static string LocalGameConfigPath {
            get {
                return Storage.GetPersistentPath(GameConfigName);
            }
        }

        public static string LocalBootVersionPath {
            get {
                return Storage.GetPersistentPath(VersionFileName);
            }
        }

        public static string GameVersion {
            get {
                return Application.version;
            }
        }


        /// <summary>
        /// Stays empty until OnOfflineMode has run, and stays empty afterwards when no config file
        /// exists.
        /// </summary>
        private string _gameConfigData = "";
        public string GameConfigData {
            get {
                return this._gameConfigData;
            }
        }

        /// <summary>
        /// Android maps to "GooglePlay" and iPhone to "AppStore"; every other platform, including
        /// desktop builds, reports "Editor".
        /// </summary>
        public string AppPlatformName {
            get {
                if (Application.platform == RuntimePlatform.Android) {
                    return "GooglePlay";
                }
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    return "AppStore";
                }
                return "Editor";
            }
        }

        /// <summary>
        /// When the network is reachable, nothing is started here, so the coroutine passed in is
        /// not run by this method.
        /// </summary>
        public void Startup(IEnumerator coroutine) {
            if (!GNet.IsAvailable) {
                // Starting the coroutine by name reaches the private method and passes the
                // argument as its single parameter.
                StartCoroutine("OnOfflineMode", coroutine);
            }
        }

        private string GetLocalGameConfig() {
            if (File.Exists(LocalGameConfigPath)) {
                return Storage.LoadText(LocalGameConfigPath);
            }
            return "";
        }

        /// <summary>
        /// With no file, this returns a BootVersion with all three numbers at 1 and Versions null.
        /// When the file exists, LoadFromPath can still return null for empty or unparsable text.
        /// </summary>
        private BootVersion GetLocalBootVersion() {
            if (File.Exists(LocalBootVersionPath)) {
                return BootVersion.LoadFromPath(LocalBootVersionPath);
            }
            return new BootVersion();
        }

        private IEnumerator OnOfflineMode(IEnumerator coroutine = null) {
            _gameConfigData = GetLocalGameConfig();
            // The text just read is written back to the same path, so when no file existed the
            // saved content is the empty string.
            Storage.SaveText(LocalGameConfigPath, _gameConfigData);
            if (coroutine != null) {
                // Yielding an IEnumerator from a Unity coroutine runs it as a nested coroutine and
                // waits until it finishes.
                yield return coroutine;
            }
            yield return null;
        }
    }
}
