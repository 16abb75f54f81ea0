// Stand-in for Unity's Resources and assets (ScriptableObject, TextAsset, Sprite, Texture2D, Material, Shader): data files under <app>/Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            CallMessage(so, "Awake");
            CallMessage(so, "OnEnable");
            return so;
        }

        private static void CallMessage(ScriptableObject so, string name)
        {
            MethodInfo m = so.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(so, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public sealed class Texture2D : Texture
    {
        private Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture?.name ?? "", rect = rect };
        }
    }

    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>
        /// Never returns null: any name, known or not, gives the one blank Shader kept for that
        /// name, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => Resources.Blank<Shader>(name);
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _props = new Dictionary<string, object>();

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }

        public Shader shader { get; set; }
        public void SetFloat(string prop, float value) => _props[prop] = value;
        public void SetVector(string prop, Vector4 value) => _props[prop] = value;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), Object> _blanks = new Dictionary<(Type, string), Object>();

        // Folder holding the data files; defaults to <app base>/Resources.
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            }
            string key = type.FullName + ":" + path;
            if (_cache.TryGetValue(key, out Object hit) && hit != null)
            {
                return hit;
            }
            Object result = LoadUncached(path, type);
            if (result != null)
            {
                _cache[key] = result;
            }
            return result;
        }

        private static Object LoadUncached(string path, Type type)
        {
            string file = Path.Combine(Folder, path);
            string baseName = Path.GetFileName(path);
            if (typeof(GameObject) == type || type == typeof(Object) && File.Exists(file + ".prefab.json"))
            {
                if (!File.Exists(file + ".prefab.json"))
                {
                    return null;
                }
                GameObject go = LayoutBuilder.Build(File.ReadAllText(file + ".prefab.json"), baseName);
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object) && File.Exists(file + ".asset.json"))
            {
                if (!File.Exists(file + ".asset.json"))
                {
                    return null;
                }
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".asset.json"));
                Type t = LayoutBuilder.DataType(doc.RootElement, type);
                var so = ScriptableObject.CreateInstance(t);
                so.name = baseName;
                LayoutBuilder.Fill(so, doc.RootElement, null);
                return so;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", "" })
                {
                    if (File.Exists(file + ext))
                    {
                        return new TextAsset(File.ReadAllText(file + ext)) { name = baseName };
                    }
                }
                return null;
            }
            // Art and audio are blank placeholders named after the path.
            return type.IsAbstract ? null : Blank(type, baseName);
        }

        internal static T Blank<T>(string name) where T : Object => (T)Blank(typeof(T), name);

        // One blank asset per type and name (a blank Sprite, Material, AudioClip …).
        internal static Object Blank(Type type, string name)
        {
            lock (_blanks)
            {
                if (!_blanks.TryGetValue((type, name), out Object o))
                {
                    o = (Object)Activator.CreateInstance(type, true);
                    o.name = name;
                    _blanks[(type, name)] = o;
                }
                return o;
            }
        }

        internal static void ClearCache() => _cache.Clear();
    }

    // Builds prefab templates and data objects from the JSON layouts in src/Resources.
    internal static class LayoutBuilder
    {
        private static Dictionary<string, Type> _types;
        private static int _asmCount;
        private static readonly Dictionary<(string, Type), Type> _resolved = new Dictionary<(string, Type), Type>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal sealed class Ctx
        {
            internal GameObject Root;
            internal readonly List<Action> Late = new List<Action>();
        }

        internal static GameObject Build(string json, string fallbackName)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var ctx = new Ctx();
            GameObject root = Node(doc.RootElement, null, ctx, fallbackName);
            foreach (Action a in ctx.Late)
            {
                a();
            }
            return root;
        }

        private static GameObject Node(JsonElement e, Transform parent, Ctx ctx, string fallbackName)
        {
            var go = new GameObject(Str(e, "name") ?? fallbackName, true, true);
            ctx.Root ??= go;
            if (parent != null)
            {
                go.transform.SetParentRaw(parent);
            }
            var rt = (RectTransform)go.transform;
            if (e.TryGetProperty("active", out JsonElement a))
            {
                go._activeSelf = a.GetBoolean();
            }
            rt.localPosition = Vec(e, "pos", Vector2.zero);
            rt.sizeDelta = Vec(e, "size", new Vector2(100, 100));
            Vector2 s = Vec(e, "scale", Vector2.one);
            rt.localScale = new Vector3(s.x, s.y, 1);
            rt.pivot = Vec(e, "pivot", new Vector2(0.5f, 0.5f));
            if (e.TryGetProperty("rot", out JsonElement rot))
            {
                rt.localEulerAngles = new Vector3(0, 0, rot.GetSingle());
            }
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = Str(c, "type");
                    Type t = FindType(typeName, typeof(Component));
                    if (t == null)
                    {
                        Debug.LogWarning($"Layout: unknown component type '{typeName}' on '{go.name}'");
                        continue;
                    }
                    Component comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
                    Fill(comp, c, ctx);
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement c in children.EnumerateArray())
                {
                    Node(c, go.transform, ctx, "GameObject");
                }
            }
            return go;
        }

        private static string Str(JsonElement e, string key) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        private static Vector2 Vec(JsonElement e, string key, Vector2 def)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Array ? new Vector2(v[0].GetSingle(), v[1].GetSingle()) : def;
        }

        internal static Type DataType(JsonElement e, Type declared)
        {
            string name = Str(e, "$type");
            return name == null ? declared : FindType(name, declared) ?? declared;
        }

        // A type by full or short name among the loaded assemblies, assignable to baseType.
        internal static Type FindType(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (_resolved)
            {
                int count = AppDomain.CurrentDomain.GetAssemblies().Length;
                if (_types == null || count != _asmCount)
                {
                    var map = new Dictionary<string, Type>();
                    foreach (Assembly asm in Player.Assemblies())
                    {
                        foreach (Type t in Player.Types(asm))
                        {
                            if (t.FullName != null && !t.IsGenericTypeDefinition)
                            {
                                map.TryAdd(t.FullName, t);
                            }
                        }
                    }
                    _types = map;
                    _asmCount = AppDomain.CurrentDomain.GetAssemblies().Length;
                    _resolved.Clear();
                }
                if (_resolved.TryGetValue((name, baseType), out Type done))
                {
                    return done;
                }
                if (!_types.TryGetValue(name, out Type best) || !baseType.IsAssignableFrom(best))
                {
                    best = null;
                    // A short name; on a clash the UnityEngine one wins.
                    foreach (Type t in _types.Values)
                    {
                        if (t.Name == name && baseType.IsAssignableFrom(t) && (best == null || t.Namespace?.StartsWith("UnityEngine") == true))
                        {
                            best = t;
                        }
                    }
                }
                return _resolved[(name, baseType)] = best;
            }
        }

        // Sets the members named by the JSON object's keys on target.
        internal static void Fill(object target, JsonElement e, Ctx ctx)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type" && target is Component || p.Name == "$type")
                {
                    continue;
                }
                if (!SetMember(target, p.Name, p.Value, ctx))
                {
                    Debug.LogWarning($"Layout: {target.GetType().Name} has no member '{p.Name}'");
                }
            }
        }

        private static bool SetMember(object target, string name, JsonElement v, Ctx ctx)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsInitOnly)
                {
                    object value = Convert(v, f.FieldType, ctx, x => f.SetValue(target, x));
                    f.SetValue(target, value);
                    return true;
                }
                PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    object value = Convert(v, p.PropertyType, ctx, x => p.SetValue(target, x));
                    p.SetValue(target, value);
                    return true;
                }
            }
            return false;
        }

        // JSON value to a value of type t; "@path" references are filled in later through late.
        private static object Convert(JsonElement v, Type t, Ctx ctx, Action<object> late)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(string) ? v.GetRawText() : v.GetBoolean();
                case JsonValueKind.Number:
                    if (t == typeof(object))
                    {
                        return v.GetDouble();
                    }
                    if (t == typeof(string))
                    {
                        return v.GetRawText();
                    }
                    if (t.IsEnum)
                    {
                        return Enum.ToObject(t, v.GetInt64());
                    }
                    Type nt = Nullable.GetUnderlyingType(t) ?? t;
                    if (nt == typeof(long) && v.TryGetInt64(out long l))
                    {
                        return l;
                    }
                    if (nt == typeof(bool))
                    {
                        return v.GetDouble() != 0;
                    }
                    return System.Convert.ChangeType(v.GetDouble(), nt, System.Globalization.CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    return FromString(v.GetString(), t, ctx, late);
                case JsonValueKind.Array:
                    return FromArray(v, t, ctx);
                default:
                    Type dt = DataType(v, t);
                    dt = dt == typeof(object) ? typeof(Dictionary<string, object>) : dt;
                    if (dt == typeof(Dictionary<string, object>))
                    {
                        var d = new Dictionary<string, object>();
                        foreach (JsonProperty p in v.EnumerateObject())
                        {
                            d[p.Name] = Convert(p.Value, typeof(object), ctx, x => d[p.Name] = x);
                        }
                        return d;
                    }
                    object o = typeof(ScriptableObject).IsAssignableFrom(dt) ? ScriptableObject.CreateInstance(dt)
                        : dt == typeof(Material) ? Resources.Blank(dt, Str(v, "name") ?? "")
                        : Activator.CreateInstance(dt, true);
                    if (dt != typeof(Material))
                    {
                        Fill(o, v, ctx);
                    }
                    return o;
            }
        }

        private static object FromString(string s, Type t, Ctx ctx, Action<object> late)
        {
            if (t == typeof(string) || t == typeof(object))
            {
                return s;
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, s, true);
            }
            bool sceneRef = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (sceneRef && s.StartsWith("@") && ctx != null)
            {
                ctx.Late.Add(() => late(Resolve(ctx.Root, s.Substring(1), t)));
                return null;
            }
            if (typeof(Object).IsAssignableFrom(t) && !sceneRef && !t.IsAbstract)
            {
                return Resources.Blank(t, s);
            }
            return System.Convert.ChangeType(s, Nullable.GetUnderlyingType(t) ?? t, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static object Resolve(GameObject root, string path, Type t)
        {
            string[] parts = path.Split('/', 2);
            Transform tr = parts[0] == "root" || parts[0] == root.name ? (parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform) : root.transform.Find(path);
            tr ??= FindDeep(root.transform, path.Substring(path.LastIndexOf('/') + 1));
            if (tr == null)
            {
                Debug.LogWarning($"Layout: '{path}' not found under '{root.name}'");
                return null;
            }
            return t == typeof(GameObject) ? tr.gameObject : tr.gameObject.GetComponent(t);
        }

        private static Transform FindDeep(Transform t, string name)
        {
            foreach (Transform c in t.Children)
            {
                if (c.name == name)
                {
                    return c;
                }
                Transform r = FindDeep(c, name);
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }

        private static object FromArray(JsonElement v, Type t, Ctx ctx)
        {
            int n = v.GetArrayLength();
            if (t == typeof(object))
            {
                var arr = new object[n];
                for (int i = 0; i < n; i++)
                {
                    int k = i;
                    arr[i] = Convert(v[i], typeof(object), ctx, x => arr[k] = x);
                }
                return arr;
            }
            if (t.IsArray)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), n);
                for (int i = 0; i < n; i++)
                {
                    int k = i;
                    arr.SetValue(Convert(v[i], t.GetElementType(), ctx, x => arr.SetValue(x, k)), i);
                }
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    int k = i;
                    list.Add(Convert(v[i], et, ctx, x => list[k] = x));
                }
                return list;
            }
            // A struct (Vector2/3/4, Color, Rect, …) filled field by field in declaration order.
            object o = Activator.CreateInstance(t);
            FieldInfo[] fields = t.GetFields(Members);
            for (int i = 0; i < n && i < fields.Length; i++)
            {
                fields[i].SetValue(o, Convert(v[i], fields[i].FieldType, ctx, null));
            }
            if (o is Color c && n == 3)
            {
                c.a = 1;
                return c;
            }
            return o;
        }
    }
}
