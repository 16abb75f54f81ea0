/*
 * Thin wrappers over System.IO for reading and writing text, lines and bytes. Reads return an
 * empty string or null when the file does not exist instead of throwing. Each save first creates
 * the parent directory, so writing into a new folder succeeds. Paths are used as given, so callers
 * pass full paths built with GetPersistentPath.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class Storage
    {
        public const string SIMULATED_PATH = ".simulated";

        public static string PersistentDataPath
        {
            get => Application.persistentDataPath;
        }

        public static string GetPersistentPath(string filePath)
        {
            return Path.Combine(PersistentDataPath, filePath);
        }

        public static bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }

        public static bool DirExists(string dirPath)
        {
            return Directory.Exists(dirPath);
        }

        /// <summary>
        /// Returns true when the directory already existed and false when it had to be created; the
        /// result does not say whether it exists afterwards.
        /// </summary>
        public static bool EnsureDirectory(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
                return false;
            }

            return true;
        }

        public static string LoadText(string filePath)
        {
            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }

            // A missing file yields an empty string here, while LoadTextLines and LoadBytes yield
            // null.
            return "";
        }

        public static void SaveText(string filePath, string content)
        {
            EnsureDirectory(Directory.GetParent(filePath).FullName);
            File.WriteAllText(filePath, content);
        }

        public static string[] LoadTextLines(string filePath)
        {
            if (File.Exists(filePath))
            {
                return File.ReadAllLines(filePath);
            }

            return null;
        }

        public static void SaveTextLines(string filePath, IList<string> lines)
        {
            EnsureDirectory(Directory.GetParent(filePath).FullName);
            File.WriteAllLines(filePath, lines);
        }

        public static byte[] LoadBytes(string filePath)
        {
            if (File.Exists(filePath))
            {
                return File.ReadAllBytes(filePath);
            }

            return null;
        }

        /// <summary>
        /// Unlike the other members this is an instance method, so it needs a Storage object.
        /// </summary>
        public void SaveBytes(string filePath, byte[] data)
        {
            EnsureDirectory(Directory.GetParent(filePath).FullName);
            File.WriteAllBytes(filePath, data);
        }
    }
}
