using System;
using System.Collections;
using System.Collections.Generic;
using SYROTO;
using SYROTO.Event;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A plain view bound to a GameObject. BindView looks up the nodes (OnCreateOver), then runs
    /// Init, then OnEnabled when the object is active. Its GameObject carries a ViewBehaviour
    /// that runs coroutines, reports enabling and releases the view's events on destroy.
    /// </summary>
    public class ViewBase
    {
        private GameObject _gameObject;
        private ViewBehaviour _behaviour;
        private List<KeyValuePair<string, Action<object>>> _events;
        private bool _ready;

        public GameObject GameObject => _gameObject;
        public Transform Transform => _gameObject.transform;
        public RectTransform RectTransform => _gameObject.transform as RectTransform;

        public string Name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public bool Active
        {
            get => _gameObject.activeSelf;
            set => _gameObject.SetActive(value);
        }

        public Vector3 Position
        {
            get => Transform.position;
            set => Transform.position = value;
        }

        public Vector3 LocalPosition
        {
            get => Transform.localPosition;
            set => Transform.localPosition = value;
        }

        public Vector2 AnchoredPos
        {
            get => RectTransform.anchoredPosition;
            set => RectTransform.anchoredPosition = value;
        }

        public float Scale
        {
            get => Transform.localScale.x;
            set => Transform.localScale = Vector3.one * value;
        }

        protected UserMan User => UserMan.Instance;
        protected UIMan UI => UIMan.Instance;
        protected Vendor Vendor => Vendor.Instance;
        protected SoundMan Sound => SoundMan.Instance;
        protected RedPacketMan RedPacket => RedPacketMan.Instance;
        protected ToolsMan Tools => ToolsMan.Instance;

        public void BindView(GameObject go)
        {
            _gameObject = go;
            _behaviour = go.AddComponent<ViewBehaviour>();
            _behaviour.View = this;
            OnCreateOver();
            Init();
            _ready = true;
            if (go.activeInHierarchy)
            {
                OnEnabled();
            }
        }

        protected virtual void OnCreateOver()
        {
        }

        public virtual void Init()
        {
        }

        public virtual void OnEnabled()
        {
        }

        internal void OnBehaviourEnabled()
        {
            if (_ready)
            {
                OnEnabled();
            }
        }

        internal void OnBehaviourDestroyed()
        {
            if (_events == null)
            {
                return;
            }
            foreach (var e in _events)
            {
                GEvent.Release(e.Key, e.Value);
            }
            _events = null;
        }

        /// <summary>
        /// The named node's component; the view's own object is searched first. Null when missing.
        /// </summary>
        public T FindUI<T>(string name) where T : Component
        {
            var node = FindNode(Transform, name);
            return node == null ? null : node.GetComponent<T>();
        }

        /// <summary>
        /// A named node's GameObject for T = GameObject, else the named value of a Variables
        /// component on this view's nodes.
        /// </summary>
        public T FindObj<T>(string name)
        {
            if (typeof(T) == typeof(GameObject))
            {
                var node = FindNode(Transform, name);
                return node == null ? default : (T)(object)node.gameObject;
            }
            return FindValue<T>(Transform, name, out T value) ? value : default;
        }

        private static bool FindValue<T>(Transform t, string name, out T value)
        {
            var vars = t.GetComponent<SYROTO.Variables.Variables>();
            if (vars != null && vars.TryGet(name, out value))
            {
                return true;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                if (FindValue(t.GetChild(i), name, out value))
                {
                    return true;
                }
            }
            value = default;
            return false;
        }

        internal static Transform FindNode(Transform t, string name)
        {
            if (t.name == name)
            {
                return t;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var found = FindNode(t.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component => _gameObject.GetComponent<T>();

        public T AddComponent<T>() where T : Component => _gameObject.AddComponent<T>();

        public GameObject Instantiate(GameObject original, Transform parent)
        {
            return UnityEngine.Object.Instantiate(original, parent);
        }

        /// <summary>
        /// Runs on this view's object, so it stops when the object is disabled or destroyed; an
        /// inactive object hands it to UIMan.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (_behaviour != null && _gameObject.activeInHierarchy)
            {
                return _behaviour.StartCoroutine(routine);
            }
            return UI.StartCoroutine(routine);
        }

        public void Delay(float seconds, Action callback)
        {
            StartCoroutine(ViewBehaviour.DelayCall(seconds, callback));
        }

        /// <summary>
        /// Binds a GEvent that is released when this view's object is destroyed.
        /// </summary>
        public void AddEvent(string eventName, Action<object> callback)
        {
            if (_events == null)
            {
                _events = new List<KeyValuePair<string, Action<object>>>(4);
            }
            _events.Add(new KeyValuePair<string, Action<object>>(eventName, callback));
            GEvent.Bind(eventName, callback);
        }
    }

    /// <summary>
    /// The component a view puts on its object; UIMan's canvas root carries one without a view.
    /// </summary>
    public class ViewBehaviour : MonoBehaviour
    {
        internal ViewBase View;

        internal static IEnumerator DelayCall(float seconds, Action callback)
        {
            if (seconds > 0)
            {
                yield return new WaitForSeconds(seconds);
            }
            callback?.Invoke();
        }

        private void OnEnable()
        {
            // A copy made by Instantiate carries the field but belongs to no view.
            if (View != null && View.GameObject == gameObject)
            {
                View.OnBehaviourEnabled();
            }
        }

        private void OnDestroy()
        {
            if (View != null && View.GameObject == gameObject)
            {
                View.OnBehaviourDestroyed();
            }
        }
    }
}
