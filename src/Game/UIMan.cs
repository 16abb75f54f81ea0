using System;
using System.Collections;
using System.Collections.Generic;
using SYROTO;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the one overlay canvas: a root node named "UICanvas" (Canvas, screen-sized, centred on
    /// the screen) with one full-size child per UILayer, named after the layer, in UILayer order.
    /// </summary>
    public class UIMan : GSingleton<UIMan>
    {
        public static readonly Vector2 DesignSize = new Vector2(1080, 1920);

        private GameObject _root;
        private Canvas _canvas;
        private Camera _camera;
        private ViewBehaviour _runner;
        private Vector2 _fitSize;
        private readonly Dictionary<UILayer, RectTransform> _layers = new Dictionary<UILayer, RectTransform>();
        private readonly List<WindowBase> _views = new List<WindowBase>();

        public UIMan UI => this;
        public Camera UICamera => _camera;
        public Canvas UICanvas => _canvas;

        /// <summary>
        /// The canvas size in design units: 1080 wide on tall screens, 1920 high on wide ones.
        /// </summary>
        public Vector2 FitScreenSize => _fitSize;

        public void Init()
        {
            float w = Screen.width, h = Screen.height;
            _fitSize = h / w >= DesignSize.y / DesignSize.x
                ? new Vector2(DesignSize.x, DesignSize.x * h / w)
                : new Vector2(DesignSize.y * w / h, DesignSize.y);

            _camera = new GameObject("UICamera").AddComponent<Camera>();
            _root = new GameObject("UICanvas", typeof(RectTransform));
            UnityEngine.Object.DontDestroyOnLoad(_root);
            _canvas = _root.AddComponent<Canvas>();
            _runner = _root.AddComponent<ViewBehaviour>();
            var rect = (RectTransform)_root.transform;
            rect.sizeDelta = _fitSize;
            rect.localScale = Vector3.one * (w / _fitSize.x);
            rect.position = new Vector3(w * 0.5f, h * 0.5f, 0);
            _camera.transform.SetParent(_root.transform, false);
            foreach (UILayer layer in Enum.GetValues(typeof(UILayer)))
            {
                var node = new GameObject(layer.ToString(), typeof(RectTransform));
                var layerRect = (RectTransform)node.transform;
                layerRect.SetParent(rect, false);
                layerRect.sizeDelta = _fitSize;
                _layers[layer] = layerRect;
            }
        }

        public RectTransform GetLayer(UILayer layer)
        {
            return _layers[layer];
        }

        /// <summary>
        /// Clones the prefab on the layer, binds T to it and opens it. With unique set, an open
        /// view of type T is returned instead of a second one.
        /// </summary>
        public T OpenWindow<T>(string address, UILayer layer = UILayer.Content, bool unique = false) where T : WindowBase, new()
        {
            _views.RemoveAll(v => v.GameObject == null);
            if (unique && _views.Find(v => v is T) is T open)
            {
                return open;
            }
            var go = ResMan.Clone(address, GetLayer(layer));
            if (go == null)
            {
                return null;
            }
            var view = AddSubUI<T>(go);
            _views.Add(view);
            view.Open();
            return view;
        }

        public T OpenPopup<T>(string address, bool unique = false) where T : PopupBase, new()
        {
            return OpenWindow<T>(address, UILayer.Popup, unique);
        }

        internal void OnViewClosed(WindowBase view)
        {
            _views.Remove(view);
        }

        public PopupRewardProps OpenPopupReward(RewardType type, float num)
        {
            var popup = OpenPopup<PopupRewardProps>(G.Address.PopupRewardProps, true);
            popup.InitData(type, num);
            return popup;
        }

        public PopupLuckyDraw OpenPopupLuckyDraw()
        {
            var popup = OpenPopup<PopupLuckyDraw>(G.Address.PopupLuckyDraw, true);
            popup.InitWithData();
            return popup;
        }

        /// <summary>
        /// A toast is not counted as a shown popup; it closes itself after its fade.
        /// </summary>
        public PopupToast Toast(string content, float startY = 0, float delay = 0, Action callback = null)
        {
            var go = ResMan.Clone(G.Address.PopupToast, GetLayer(UILayer.Toast));
            if (go == null)
            {
                return null;
            }
            var toast = AddSubUI<PopupToast>(go);
            toast.Show(content, startY, callback, delay);
            return toast;
        }

        public T AddSubUI<T>(GameObject go) where T : ViewBase, new()
        {
            var view = new T();
            view.BindView(go);
            return view;
        }

        public T AddSubUI<T>(Component node) where T : ViewBase, new()
        {
            return AddSubUI<T>(node.gameObject);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return _runner.StartCoroutine(routine);
        }

        public void Delay(float seconds, Action callback)
        {
            _runner.StartCoroutine(ViewBehaviour.DelayCall(seconds, callback));
        }

        /// <summary>
        /// Hides the canvas's loading node, if the canvas has one.
        /// </summary>
        public void OnHideLoadNode()
        {
            var node = ViewBase.FindNode(_root.transform, "load_node");
            if (node != null)
            {
                node.gameObject.SetActive(false);
            }
        }
    }
}
