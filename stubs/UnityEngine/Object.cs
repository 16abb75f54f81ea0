// Stand-in for Unity's UnityEngine.Object: names, Instantiate (deep tree copy), Destroy and the destroyed-equals-null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";
        internal bool _destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public int GetInstanceID() => _id;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && _destroyed;
        public override int GetHashCode() => _id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);

        // Actual destruction happens at the end of the frame (Player.Step).
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Player.PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Transform tr)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                c.gameObject?.RemoveComponent(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        /// <summary>
        /// In this stub the body is empty, so nothing happens; Unity keeps the object's root alive
        /// when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        private static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // In this stub, objects that are neither GameObjects nor components get a shallow
                // MemberwiseClone, so the copy shares reference fields such as lists with the
                // source object; Unity copies their serialized data instead.
                Object o = (Object)original.MemberwiseClone();
                typeof(Object).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, ++_nextId);
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component src, Component dst)>();
            GameObject copy = CloneNode(srcGo, map, pairs);
            copy.name = srcGo.name + "(Clone)";
            Func<Object, Object> remap = o => o is not null && map.TryGetValue(o, out Object m) ? m : o;
            foreach (var (src, dst) in pairs)
            {
                CopyFields(src, dst, remap);
                dst.OnInstantiated(src, remap);
            }
            if (parent != null)
            {
                copy.transform.SetParentRaw(parent);
            }
            if (parent == null ? srcGo.transform.parent != null : worldPositionStays)
            {
                copy.transform.position = srcGo.transform.position;
                copy.transform.rotation = srcGo.transform.rotation;
            }
            copy.AttachToScene();
            return map[original];
        }

        // Builds the objects and blank components; Awake waits until the whole tree is in place.
        private static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, true);
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (Component c in src.Components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachRaw(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.Children)
            {
                GameObject cc = CloneNode(child.gameObject, map, pairs);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly _stubAssembly = typeof(Object).Assembly;

        // Fields a copy receives. Stand-in (native) classes copy all fields but delegates and runtime collections;
        // project classes copy what Unity serializes (public or [SerializeField], not [NonSerialized], a serializable type).
        internal static FieldInfo[] CopiedFields(Type t)
        {
            lock (_fieldCache)
            {
                if (_fieldCache.TryGetValue(t, out FieldInfo[] fs))
                {
                    return fs;
                }
                var list = new List<FieldInfo>();
                for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Transform) && k != typeof(MonoBehaviour); k = k.BaseType)
                {
                    bool native = k.Assembly == _stubAssembly;
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (k == typeof(Behaviour) && f.Name != "_enabled" || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        bool ok = native
                            ? !IsRuntimeCollection(f.FieldType)
                            : !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                                && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && IsSerializable(f.FieldType, 0);
                        if (ok)
                        {
                            list.Add(f);
                        }
                    }
                }
                return _fieldCache[t] = list.ToArray();
            }
        }

        private static bool IsRuntimeCollection(Type t) => t.Assembly == typeof(object).Assembly && typeof(IEnumerable).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !IsList(t);

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && depth == 0 && IsSerializable(t.GetElementType(), 1);
            }
            if (IsList(t))
            {
                return depth == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
            }
            if (t.Assembly == _stubAssembly && t.IsValueType)
            {
                return true;
            }
            return t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth = 0)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), remap, depth));
            }
        }

        // Objects inside the copied tree are remapped, assets are shared; lists, arrays and [Serializable] data are copied.
        internal static object CopyValue(object v, Func<Object, Object> remap, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return remap(o);
                case string:
                    return v;
                case Events.UnityEventBase e:
                    // In this stub a UnityEvent comes out as a new empty instance, so persistent
                    // listeners set on the source object are lost; Unity's copy keeps them.
                    return Activator.CreateInstance(e.GetType(), true);
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 8)
            {
                return v;
            }
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), remap, depth + 1), i);
                }
                return na;
            }
            if (IsList(t))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object e in src)
                {
                    nl.Add(CopyValue(e, remap, depth + 1));
                }
                return nl;
            }
            if (t.IsValueType && t.Assembly == _stubAssembly || t.Assembly == typeof(object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false))
            {
                return v;
            }
            object n;
            try
            {
                n = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return v;
            }
            CopyFields(v, n, remap, depth + 1);
            return n;
        }
    }
}
