// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lifecycle messages by reflection, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        public override string name
        {
            get => _gameObject?.name;
            set => _gameObject.name = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);

        // Called on each copy made by Instantiate after its fields were copied (remap maps originals in the tree to copies).
        // Stand-ins override it when a field needs more than the default copy.
        protected internal virtual void OnInstantiated(Component source, Func<Object, Object> remap)
        {
        }
    }

    public class Behaviour : Component
    {
        // Behaviours on scene objects, in creation order (the loop's Update order).
        internal static readonly List<Behaviour> Live = new List<Behaviour>();

        private bool _enabled = true;
        internal bool _awoken;
        internal bool _enabledCalled;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (_gameObject is null || !_gameObject.activeInHierarchy || !_awoken)
                {
                    return;
                }
                if (value && !_enabledCalled)
                {
                    _enabledCalled = true;
                    Call(this, "OnEnable");
                }
                else if (!value && _enabledCalled)
                {
                    _enabledCalled = false;
                    Call(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && _enabledCalled && !_destroyed;

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                Call(this, "Awake");
            }
            if (_enabled && !_enabledCalled && !_destroyed && _gameObject.activeInHierarchy)
            {
                _enabledCalled = true;
                Call(this, "OnEnable");
            }
        }

        internal virtual void Deactivate()
        {
            if (_enabledCalled)
            {
                _enabledCalled = false;
                Call(this, "OnDisable");
            }
        }

        internal virtual void Kill()
        {
            if (_destroyed)
            {
                return;
            }
            if (_awoken)
            {
                Call(this, "OnDestroy");
            }
            _destroyed = true;
            Live.Remove(this);
        }

        private static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // A method declared on the script (any visibility) or null: a message takes 0 or 1 parameter
        // (0 preferred), a lifecycle call none.
        internal static MethodInfo FindMethod(Type type, string name, bool message = true)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name, message), out MethodInfo m))
                {
                    return m;
                }
                for (Type t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = mi.GetParameters().Length;
                        if (mi.Name == name && n <= 1 && !mi.ContainsGenericParameters)
                        {
                            m = n == 0 || message ? mi : m;
                            if (n == 0)
                            {
                                break;
                            }
                        }
                    }
                }
                return _methods[(type, name, message)] = m;
            }
        }

        // Lifecycle call: a method without parameters.
        internal static bool Call(Behaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, false);
            if (m == null)
            {
                return false;
            }
            Invoke(b, m, null);
            return true;
        }

        internal static bool CallMessage(Behaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
            {
                return false;
            }
            Invoke(b, m, arg);
            return true;
        }

        internal static void Invoke(Behaviour b, MethodInfo m, object arg)
        {
            try
            {
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                object r = m.Invoke(b, args);
                // Any callback that returns IEnumerator is started as a coroutine here, Awake and
                // OnEnable included, while Unity runs only some messages, such as Start, as
                // coroutines.
                if (r is IEnumerator e && b is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            catch (ArgumentException ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (_destroyed || !_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Coroutine.Running.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Coroutine.Running.ToArray())
            {
                if (co.Owner == this)
                {
                    co.Stop();
                }
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            // Deactivating the object (not disabling the script) stops its coroutines.
            if (_gameObject is null || !_gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
            }
        }

        internal override void Kill()
        {
            StopAllCoroutines();
            base.Kill();
        }
    }
}
