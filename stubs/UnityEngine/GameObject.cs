// Stand-in for Unity's UnityEngine.GameObject: components, active flags with Awake/OnEnable/OnDisable, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        // Every GameObject in the scene (not prefab templates), in creation order.
        internal static readonly List<GameObject> All = new List<GameObject>();

        // The scene's root objects in creation order (for the host's dump).
        public static GameObject[] Roots => All.FindAll(g => g.transform.parent is null && !g._destroyed).ToArray();

        internal readonly List<Component> Components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _inScene;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        // detached: a prefab template or a copy under construction, not in the scene yet.
        internal GameObject(string name, bool rect, bool detached)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            AttachRaw(_transform);
            if (!detached)
            {
                _inScene = true;
                All.Add(this);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _inScene && !_destroyed && _activeSelf && (_transform.parent is null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // A destroyed object quietly ignores SetActive here, while Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            RefreshActive(was);
        }

        // Sends Awake/OnEnable or OnDisable down the tree when activeInHierarchy changed.
        internal void RefreshActive(bool was)
        {
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now)
                {
                    ActivateTree();
                }
                else
                {
                    DeactivateTree();
                }
            }
        }

        private void ActivateTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in Components.ToArray())
            {
                if (c is Behaviour b && !b._destroyed && activeInHierarchy)
                {
                    b.Activate();
                }
            }
            foreach (Transform child in _transform.Children.ToArray())
            {
                child.gameObject.ActivateTree();
            }
        }

        private void DeactivateTree()
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    b.Deactivate();
                }
            }
            foreach (Transform child in _transform.Children.ToArray())
            {
                child.gameObject.DeactivateTree();
            }
        }

        // Puts a detached tree (template copy) into the scene and wakes it.
        internal void AttachToScene()
        {
            Transform p = _transform.parent;
            if (p is not null && !p.gameObject._inScene)
            {
                return;
            }
            MarkInScene();
            RefreshActive(false);
        }

        private void MarkInScene()
        {
            _inScene = true;
            All.Add(this);
            foreach (Component c in Components)
            {
                if (c is Behaviour b)
                {
                    Behaviour.Live.Add(b);
                }
            }
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.MarkInScene();
            }
        }

        internal void AttachRaw(Component c)
        {
            c._gameObject = this;
            Components.Add(c);
            if (_inScene && c is Behaviour b)
            {
                Behaviour.Live.Add(b);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && _transform is not RectTransform)
                {
                    var rt = new RectTransform();
                    rt.TakeOver(_transform);
                    Components[Components.IndexOf(_transform)] = rt;
                    rt._gameObject = this;
                    _transform = rt;
                }
                return _transform;
            }
            if (type.IsAbstract)
            {
                throw new ArgumentException("Cannot add an abstract component: " + type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachRaw(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.Activate();
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b)
            {
                b.Deactivate();
                b.Kill();
            }
            c._destroyed = true;
            Components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T t && !c._destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in Components)
            {
                if (c is T t && !c._destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !_activeSelf)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.Collect(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = _transform; t is not null; t = t.parent)
            {
                if ((includeInactive || t.gameObject.activeInHierarchy || !_inScene) && t.gameObject.GetComponent<T>() is T c && c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    found |= Behaviour.CallMessage(mb, methodName, value);
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        // An active object by name, or by path "root/child/..." (a leading '/' means a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in All.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (slash < 0)
                {
                    if (go.name == path && (!name.StartsWith("/") || go.transform.parent is null))
                    {
                        return go;
                    }
                }
                else if (go.transform.parent is null && go.name == path.Substring(0, slash))
                {
                    Transform t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        // Destroys this object and its children now: OnDisable, then OnDestroy.
        internal void DestroyTree()
        {
            if (_destroyed)
            {
                return;
            }
            Transform p = _transform.parent;
            if (p is not null)
            {
                p.Children.Remove(_transform);
                _transform.ClearParent();
            }
            Kill();
        }

        private void Kill()
        {
            DeactivateTree();
            KillRec();
        }

        private void KillRec()
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    b.Kill();
                }
            }
            foreach (Transform child in _transform.Children.ToArray())
            {
                child.gameObject.KillRec();
            }
            foreach (Component c in Components)
            {
                c._destroyed = true;
            }
            _destroyed = true;
            All.Remove(this);
        }
    }
}
