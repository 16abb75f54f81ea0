/*
 * Drives a tutorial overlay window that raises chosen UI elements above itself and points at them
 * with an animated finger and a text box. OnCreateOver finds child nodes by name, Init puts the
 * root canvas at sorting order TUTO_SORTING_ORDER with zero alpha, and OpenWithData resets finger,
 * text and mask before Open, whose OnOpen fades the window in. FocusOn raises a target through a
 * SortingTarget record and moves the finger to it; FocusOff and OnClose undo every raised sorting
 * and every reparented node. Init must run before any focus call, since the raised order is
 * computed from the root canvas.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using SYROTO;

namespace Game
{
    public class TutoBase : WindowBase
    {
        protected Image maskBlack;
        protected RectTransform finger;
        protected RectTransform content;
        protected TextMeshProUGUI txtContent;
        protected RectTransform root;
        protected RectTransform target;
        protected Localize txtLocalize;
        protected Button buttonMask;

        public string tutoKey;

        /// <summary>
        /// Raised targets; equality is by GameObject, so each object keeps a single record holding
        /// its original canvas state.
        /// </summary>
        HashSet<SortingTarget> _sortingTargets;
        /// <summary>
        /// Maps each node moved by LiftNode to the parent it had, so RecoverLiftNodes can put it
        /// back.
        /// </summary>
        Dictionary<Transform, Transform> _liftTargets;

        /// <summary>
        /// Set only in OpenWithData, so MaskActive throws until the window has been opened that
        /// way.
        /// </summary>
        Image _curMask;

        Canvas _canvas;
        CanvasGroup _canGroup;
        Animator _fingerAnim;

        /// <summary>
        /// Base order for the tutorial canvas; raised targets go above it, at 3001 for the default
        /// offset of 1.
        /// </summary>
        public static int TUTO_SORTING_ORDER = 3000;


        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            maskBlack = FindUI<Image>("mask_black");
            finger = FindUI<RectTransform>("finger");
            content = FindUI<RectTransform>("content");
            txtContent = FindUI<TextMeshProUGUI>("txt_content");
            root = FindUI<RectTransform>("root");
            target = FindUI<RectTransform>("target");
            txtLocalize = FindUI<Localize>("txt_localize");
            buttonMask = FindUI<Button>("button_mask");
        }

        public string ContentText
        {
            get => txtContent.text;
            set
            {
                txtContent.text = value;
                // Setting the text also shows the content box.
                ContentActive = true;
            }
        }

        public Vector3 FingerPos
        {
            get => finger.position;
            set => finger.position = value;
        }

        public bool FingerActive
        {
            get => finger.gameObject.activeSelf;
            set => finger.gameObject.SetActive(value);
        }

        public Vector2 FingerAnchoredPos
        {
            get => finger.anchoredPosition;
            set => finger.anchoredPosition = value;
        }

        public Vector3 ContentPos
        {
            get => content.position;
            set => content.position = value;
        }

        public Vector2 ContentAnchoredPos
        {
            get => content.anchoredPosition;
            set => content.anchoredPosition = value;
        }
        public bool ContentActive
        {
            get => content.gameObject.activeSelf;
            set => content.gameObject.SetActive(value);
        }

        public bool MaskActive
        {
            get => _curMask.gameObject.activeSelf;
            set => _curMask.gameObject.SetActive(value);
        }

        public bool MaskClickActive
        {
            get => buttonMask.enabled;
            set => buttonMask.enabled = value;
        }

        public Button MaskClickBtn => buttonMask;

        public override void Init()
        {
            base.Init();

            // If root has no Canvas, _canvas stays null and SetTargetSortingOrder throws when it
            // reads the base order.
            if (root.TryGetComponent<Canvas>(out _canvas))
            {
                _canvas.overrideSorting = true;
                _canvas.sortingOrder = TUTO_SORTING_ORDER;
            }

            if (root.TryGetComponent<CanvasGroup>(out _canGroup))
            {
                // Starts invisible so OnOpen can fade it in.
                _canGroup.alpha = 0;
            }

            finger.TryGetComponent<Animator>(out _fingerAnim);
        }

        public void OpenWithData(string key)
        {
            Name = "window_" + key;
            tutoKey = key;
            // Each open starts with the black mask as the current mask and hides finger and
            // content until a step shows them.
            _curMask = maskBlack;

            FingerActive = false;
            ContentActive = false;

            Open();
        }

        protected override void OnOpen()
        {
            if (_canGroup != null)
            {
                // Without a CanvasGroup the open finishes at once, with no fade.
                FadeIn(0.5f, OnFinishOpen);
            }
            else
            {
                OnFinishOpen();
            }
        }

        public void FadeIn(float time = 0.5f, System.Action callback = null)
        {
            _canGroup.alpha = 0;
            // Mask clicks are turned off once the fade-in ends, before the callback runs.
            _canGroup.DOFade(1, time).OnComplete(() => {
                MaskClickActive = false;
                callback?.Invoke();
            });
        }

        public void FadeOut(float time = 0.5f, System.Action callback = null)
        {
            _canGroup.alpha = 1;
            _canGroup.DOFade(0, time).OnComplete(() => {
                callback?.Invoke();
            });
        }

        protected override void OnClose()
        {
            // Restores raised sorting and reparented nodes before the base close finishes, so no
            // target stays raised or moved after the window closes.
            if (_sortingTargets != null && _sortingTargets.Count > 0)
            {
                RecoverSortingOrders();
            }

            if (_liftTargets != null && _liftTargets.Count > 0)
            {
                RecoverLiftNodes();
            }

            OnFinishClose();
        }

        public void SetTargetSortingOrder(Transform target, int order = 1)
        {
            SetTargetSortingOrder(target.gameObject, order);
        }

        /// <summary>
        /// Matches by GameObject name and restores only the first match; the record leaves the set
        /// before Dispose because Dispose clears the GameObject that the hash code reads.
        /// </summary>
        public void RecoverTagretSortingOrder(Transform target)
        {
            if (_sortingTargets != null && _sortingTargets.Count > 0)
            {
                SortingTarget curTarget = null;
                foreach (SortingTarget s in _sortingTargets)
                {
                    if (s.Name == target.name)
                    {
                        curTarget = s;
                        break;
                    }
                }
                if (curTarget != null)
                {
                    _sortingTargets.Remove(curTarget);
                    curTarget.Dispose();
                }
            }
        }

        /// <summary>
        /// 上移一个GameObject, 如果自身就有Canvas 组件, 那么直接替换sortingOrder, 
        /// 如果没有Canvas 组件. 那么添加一个Canvas组件. 并且添加一个GraphicRaycaster进行控制
        /// </summary>
        public void SetTargetSortingOrder(GameObject go, int order = 1)
        {
            // A fresh record is built on each call and missing components are added now; for an
            // object already raised it equals the stored record and is not added again, yet its
            // canvas is the same component and still gets the new order.
            SortingTarget sortingTarget = SortingTarget.Get(go);

            if (_sortingTargets == null)
            {
                _sortingTargets = new HashSet<SortingTarget>();
            }

            if (!_sortingTargets.Contains(sortingTarget))
            {
                _sortingTargets.Add(sortingTarget);
            }

            sortingTarget.canvas.overrideSorting = true;
            sortingTarget.canvas.sortingLayerName = "UI";
            // With base 3000 and order 1 the target draws at 3001, above the tutorial canvas.
            sortingTarget.canvas.sortingOrder = _canvas.sortingOrder + order;
        }

        public void RecoverSortingOrders()
        {
            if (_sortingTargets == null || _sortingTargets.Count == 0)
            {
                return;
            }

            // Dispose clears each record's GameObject, so the set is emptied with Clear rather
            // than by removing records one at a time.
            foreach (SortingTarget s in _sortingTargets)
            {
                s.Dispose();
            }
            _sortingTargets.Clear();
        }

        public void LiftNode(Transform trans)
        {
            if (_liftTargets == null)
            {
                _liftTargets = new Dictionary<Transform, Transform>(10);
            }

            // Dictionary.Add throws if the same node is lifted twice before it is recovered.
            _liftTargets.Add(trans, trans.parent);

            // SetParent keeps the world position by default, so the node stays in place on screen
            // while it now belongs under the window's target node.
            trans.SetParent(target);
        }

        public void RecoverLiftNodes()
        {
            if (_liftTargets == null || _liftTargets.Count == 0)
            {
                return;
            }

            foreach (Transform t in _liftTargets.Keys)
            {
                // Nodes destroyed while lifted are skipped; Unity's overloaded null check catches
                // them.
                if (t != null)
                {
                    t.SetParent(_liftTargets[t]);
                }
            }
            _liftTargets.Clear();
        }

        /// <summary>
        /// Forgets a lifted node without moving it back, so it stays under the target node; throws
        /// if LiftNode never ran, since the dictionary is created there.
        /// </summary>
        public bool RecoverLiftTarget(Transform target)
        {
            if (_liftTargets.ContainsKey(target))
            {
                _liftTargets.Remove(target);
                return true;
            }
            else
            {
                return false;
            }
        }

        public virtual void Finish()
        {

        }

        #region 操作方法

        /// <summary>
        /// 设置手指动画
        /// </summary>
        public void SetFingerAnim(string name)
        {
            if (_fingerAnim != null)
            {
                _fingerAnim.SetTrigger(name);
            }
        }

        public void SetFingerIdle()
        {
            FingerActive = true;
            // Idle and Point are trigger names on the finger's Animator; without an Animator the
            // finger is only shown.
            SetFingerAnim("Idle");
        }

        public void SetFingerClick()
        {
            FingerActive = true;
            SetFingerAnim("Point");
        }

        public void SetContentKey(string key)
        {
            ContentActive = true;

            // The text here comes from the localisation term rather than from ContentText.
            txtLocalize.SetTerm(key);
        }

        /// <summary>
        /// 聚焦某个UI组件
        /// </summary>
        public void FocusOn(Component comp, float fingerMoveTime = 0)
        {
            FocusOn(comp.transform, fingerMoveTime);
        }

        public void FingerTo(Vector3 position, float fingerMoveTime = 0, System.Action callback = null)
        {
            // With zero or negative time the finger jumps at once and the callback runs before
            // this method returns.
            if (fingerMoveTime > 0)
            {
                finger.transform.DOMove(position, fingerMoveTime).OnComplete(() => {
                    callback?.Invoke();
                });
            }
            else
            {
                FingerPos = position;
                callback?.Invoke();
            }
        }

        /// <summary>
        /// 聚焦某个UI变换
        /// </summary>
        public void FocusOn(Transform target, float fingerMoveTime = 0, System.Action callback = null)
        {
            // Raises the target first, switches the finger to its pointing animation, then moves
            // it onto the target's world position.
            SetTargetSortingOrder(target);
            SetFingerClick();
            FingerTo(target.position, fingerMoveTime, callback);
        }

        /// <summary>
        /// 取消聚焦
        /// </summary>
        public void FocusOff(Transform target = null)
        {
            // Returns the finger to idle and restores every lifted node and every raised target.
            SetFingerIdle();
            RecoverLiftNodes();
            RecoverSortingOrders();
        }

        #endregion
    }

    /// <summary>
    /// One raised GameObject with the canvas and raycaster that raise it and the canvas settings to
    /// restore; the fixed flags mark components this record added.
    /// </summary>
    class SortingTarget
    {
        public GameObject gameObject;
        public Canvas canvas;
        public GraphicRaycaster raycaster;
        public string Name => gameObject.name;

        // One record per target, so a second FocusOn keeps the first record and its saved sorting.
        public override bool Equals(object obj) => obj is SortingTarget s && s.gameObject == gameObject;
        public override int GetHashCode() => gameObject.GetHashCode();

        public int defaulSortingOrder = -1;
        public bool defaultOverrideSorting;
        public string defaultSortingLayerName;
        public bool fixedCanvas;

        public bool fixedRaycaster;

        /// <summary>
        /// Added components are destroyed. A canvas that already existed gets its saved sorting back.
        /// </summary>
        public void Dispose()
        {
            if (fixedRaycaster)
            {
                // At once: an added canvas can't be removed while the raycaster that needs it stays.
                GameObject.DestroyImmediate(raycaster);
            }
            if (fixedCanvas)
            {
                GameObject.Destroy(canvas);
            }
            else
            {
                // A canvas that was already there gets its saved order, override flag and layer
                // written back.
                canvas.sortingOrder = defaulSortingOrder;
                canvas.overrideSorting = defaultOverrideSorting;
                canvas.sortingLayerName = defaultSortingLayerName;
            }
            // After this, Name and GetHashCode can no longer be used, since both read gameObject.
            gameObject = null;
        }

        public static SortingTarget Get(Component obj)
        {
            return Get(obj.gameObject);
        }

        public static SortingTarget Get(GameObject obj)
        {
            SortingTarget sortingTarget = new SortingTarget();
            sortingTarget.gameObject = obj;

            sortingTarget.fixedCanvas = false;
            if (sortingTarget.gameObject.TryGetComponent<Canvas>(out Canvas canComp))
            {
                sortingTarget.canvas = canComp;
                sortingTarget.defaulSortingOrder = canComp.sortingOrder;
                sortingTarget.defaultOverrideSorting = canComp.overrideSorting;
                sortingTarget.defaultSortingLayerName = canComp.sortingLayerName;
            }
            else
            {
                // An added canvas has no earlier state, so -1 is stored and fixedCanvas makes
                // Dispose destroy it.
                sortingTarget.canvas = sortingTarget.gameObject.AddComponent<Canvas>();
                sortingTarget.defaulSortingOrder = -1;
                sortingTarget.fixedCanvas = true;
            }

            sortingTarget.fixedRaycaster = false;
            if (sortingTarget.gameObject.TryGetComponent<GraphicRaycaster>(out GraphicRaycaster rayComp))
            {
                sortingTarget.raycaster = rayComp;
            }
            else
            {
                // The raycaster lets the separately sorted canvas still receive UI clicks.
                sortingTarget.raycaster = obj.AddComponent<GraphicRaycaster>();
                sortingTarget.fixedRaycaster = true;
            }

            return sortingTarget;
        }
    }
}
