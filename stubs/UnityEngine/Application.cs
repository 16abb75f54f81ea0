// Stand-in for Unity's Application, Debug, PlayerPrefs and script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        // Host setting: when true the network reads as unreachable.
        public static bool Offline { get; set; }

        /// <summary>
        /// The data folder lies under the system temp folder here, while Unity gives each app its
        /// own folder on the device.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-player");
        public static NetworkReachability internetReachability => Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// The platform is fixed to Android here, as are version and identifier below, while Unity
        /// reports the running platform and the values set for the build.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";
        public static string identifier => "com.merge.ball";

        /// <summary>
        /// The URL is only logged here, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static event Action quitting;

        internal static void OnQuit() => quitting?.Invoke();
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, while Unity gives true only in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    // Values live in memory and go to <persistentDataPath>/PlayerPrefs.json on Save, pause and quit.
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _raw;
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload()
        {
            _values.Clear();
            try
            {
                if (File.Exists(FilePath))
                {
                    _raw = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
                    foreach (var kv in _raw)
                    {
                        _values[kv.Key] = kv.Value.ValueKind == JsonValueKind.String ? kv.Value.GetString()
                            : kv.Value.TryGetInt32(out int i) && !kv.Value.GetRawText().Contains('.') ? i : (object)kv.Value.GetSingle();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + ex.Message);
            }
        }

        private static T Get<T>(string key, T def) => _values.TryGetValue(key, out object v) && v is T t ? t : def;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => _values[key] = value;
        public static void SetFloat(string key, float value) => _values[key] = value;

        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                var doc = new Dictionary<string, object>();
                foreach (var kv in _values)
                {
                    // Floats keep a decimal point so they read back as floats.
                    doc[kv.Key] = kv.Value is float f ? (object)new FloatText(f) : kv.Value;
                }
                var opts = new JsonSerializerOptions { WriteIndented = true, Converters = { new FloatTextConverter() } };
                File.WriteAllText(FilePath, JsonSerializer.Serialize(doc, opts));
            }
            catch (Exception ex)
            {
                Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + ex.Message);
            }
        }

        private readonly struct FloatText
        {
            internal readonly float Value;
            internal FloatText(float v) => Value = v;
        }

        private sealed class FloatTextConverter : System.Text.Json.Serialization.JsonConverter<FloatText>
        {
            public override FloatText Read(ref Utf8JsonReader reader, Type t, JsonSerializerOptions o) => new FloatText(reader.GetSingle());

            public override void Write(Utf8JsonWriter writer, FloatText v, JsonSerializerOptions o)
            {
                string s = v.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                writer.WriteRawValue(s.Contains('.') || s.Contains('E') || s.Contains('N') ? s : s + ".0");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity keeps it in the attribute's header field
        /// for the Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad = 1,
        AfterAssembliesLoaded = 2,
        BeforeSplashScreen = 3,
        SubsystemRegistration = 4
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) => this.loadType = loadType;
    }
}
