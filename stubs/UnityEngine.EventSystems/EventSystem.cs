// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: one system (order -100) that raycasts UI Graphics under the first touch and sends pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only the first touch is read, with no input module, and every enabled canvas is raycast
    /// whether or not it has a GraphicRaycaster; Unity's EventSystem does nothing without an input
    /// module and raycasts only canvases that have raycasters.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;

        GameObject _pressed;
        GameObject _entered;
        bool _over;
        PointerEventData _data;
        GameObject _best;
        int _bestOrder;

        public static EventSystem current
        {
            // Reading current creates an EventSystem when none exists, whereas Unity's returns
            // null.
            get
            {
                Ensure();
                return _current;
            }
        }

        // Creates the EventSystem object and its player system once (again after it is destroyed).
        public static void Ensure()
        {
            if (_current != null)
            {
                return;
            }
            Input.Reset();
            _current = new GameObject("EventSystem").AddComponent<EventSystem>();
            Player.Register(-100, Tick);
        }

        // Host helper: the screen point at the centre of a UI object's rectangle.
        public static Vector2 ScreenPointOf(GameObject go)
        {
            Ensure();
            return go.transform is RectTransform rt ? RectTransformUtility.WorldRect(rt).center : (Vector2)go.transform.position;
        }

        public bool IsPointerOverGameObject()
        {
            return _over;
        }

        /// <summary>
        /// The pointerId is ignored, unlike Unity, which asks the input module about that
        /// particular pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return _over;
        }

        static void Tick()
        {
            Input.Frame();
            if (_current != null)
            {
                _current.Process();
            }
        }

        void Process()
        {
            if (Input.touchCount == 0)
            {
                _over = false;
                return;
            }
            Touch touch = Input.GetTouch(0);
            GameObject hit = Raycast(touch.position);
            _over = hit != null;
            _data ??= new PointerEventData(this);
            if (touch.phase == TouchPhase.Began)
            {
                Hover(hit);
                _pressed = Send<IPointerDownHandler>(Handler<IPointerDownHandler>(hit), h => h.OnPointerDown(_data)) ?? Handler<IPointerClickHandler>(hit);
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                GameObject pressed = _pressed;
                _pressed = null;
                Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(_data));
                if (pressed != null && touch.phase == TouchPhase.Ended && pressed == Handler<IPointerClickHandler>(hit))
                {
                    Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(_data));
                }
                Hover(null);
            }
            else
            {
                Hover(hit);
            }
        }

        // Exit for every object whose subtree the pointer moved out of.
        void Hover(GameObject hit)
        {
            // Only exit events are ever sent; Unity also sends pointer enter to objects the
            // pointer moves into.
            if (hit == _entered)
            {
                return;
            }
            var oldChain = Chain(_entered);
            var newChain = Chain(hit);
            _entered = hit;
            foreach (GameObject go in oldChain)
            {
                if (!newChain.Contains(go))
                {
                    Send<IPointerExitHandler>(go, h => h.OnPointerExit(_data));
                }
            }
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                list.Add(t.gameObject);
            }
            return list;
        }

        static bool Receives(Component c)
        {
            return c is not Behaviour b || b.isActiveAndEnabled;
        }

        // The nearest object up the parent chain with an active handler of T.
        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    if (c is T && Receives(c))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        static GameObject Send<T>(GameObject go, Action<T> call)
        {
            if (go == null)
            {
                return null;
            }
            bool sent = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T h && Receives(c))
                {
                    call(h);
                    sent = true;
                }
            }
            return sent ? go : null;
        }

        // The topmost raycast-target Graphic's object under p: highest canvas sorting order, then last in depth-first order.
        GameObject Raycast(Vector2 p)
        {
            _best = null;
            _bestOrder = int.MinValue;
            foreach (GameObject root in GameObject.Roots)
            {
                Walk(root.transform, p, 0, false);
            }
            return _best;
        }

        void Walk(Transform t, Vector2 p, int order, bool inCanvas)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
            {
                return;
            }
            Component[] components = go.GetComponents<Component>();
            foreach (Component c in components)
            {
                switch (c)
                {
                    case CanvasGroup g when g.enabled && !g.blocksRaycasts:
                        return;
                    case Canvas cv when !cv.enabled:
                        return;
                    case Canvas cv:
                        if (!inCanvas || cv.overrideSorting)
                        {
                            order = cv.sortingOrder;
                        }
                        inCanvas = true;
                        break;
                }
            }
            foreach (Component c in components)
            {
                if (c is Graphic g && g.enabled && g.raycastTarget && order >= _bestOrder && g.rectTransform != null
                    && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, p))
                {
                    _best = go;
                    _bestOrder = order;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), p, order, inCanvas);
            }
        }
    }
}
