// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase: one touch the host sets; phases advance once per frame.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Only fingerId, position and phase are kept here, while Unity's Touch also carries
    /// deltaPosition, deltaTime, tapCount, pressure and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool _held;
        static bool _pressPending;
        static bool _releasePending;
        static bool _cancel;
        static Vector2 _pos;
        static Vector2 _lastPos;
        static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static int touchCount => _touches.Length;

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        // Host: press (Began, or any phase while not held), move while held, or release (Ended/Canceled).
        public static void SetTouch(Vector2 screenPos, TouchPhase phase)
        {
            EventSystems.EventSystem.Ensure();
            _pos = screenPos;
            mousePosition = screenPos;
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                Release(phase == TouchPhase.Canceled);
            }
            else if (phase == TouchPhase.Began || !_held)
            {
                _held = true;
                _pressPending = true;
                _releasePending = false;
            }
        }

        // Host: lift the finger; the next frame reports Ended, the one after no touch.
        public static void ClearTouch()
        {
            Release(false);
        }

        static void Release(bool cancel)
        {
            if (_held)
            {
                _releasePending = true;
                _cancel = cancel;
            }
        }

        // Called by the EventSystem at the start of each frame.
        internal static void Frame()
        {
            if (_pressPending)
            {
                _pressPending = false;
                _lastPos = _pos;
                Set(TouchPhase.Began);
            }
            else if (_releasePending)
            {
                _releasePending = false;
                _held = false;
                Set(_cancel ? TouchPhase.Canceled : TouchPhase.Ended);
            }
            else if (_held)
            {
                Set(_pos != _lastPos ? TouchPhase.Moved : TouchPhase.Stationary);
            }
            else
            {
                _touches = new Touch[0];
            }
        }

        static void Set(TouchPhase phase)
        {
            // At most one touch, with fingerId 0, ever exists here, whereas Unity reports one
            // entry for each finger on the screen.
            _touches = new[] { new Touch { fingerId = 0, position = _pos, phase = phase } };
            _lastPos = _pos;
        }

        internal static void Reset()
        {
            _held = _pressPending = _releasePending = false;
            _touches = new Touch[0];
        }
    }
}
