using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A view that UIMan opens from a prefab: Open → OnOpen → OnFinishOpen (FinishOpenHandle),
    /// Close → OnClose → OnFinishClose, which destroys the object.
    /// </summary>
    public class WindowBase : ViewBase
    {
        /// <summary>
        /// Runs once the window has finished opening.
        /// </summary>
        public Action FinishOpenHandle;

        private bool _closed;

        public void Open()
        {
            _closed = false;
            Active = true;
            OnOpen();
        }

        protected virtual void OnOpen()
        {
            OnFinishOpen();
        }

        protected virtual void OnFinishOpen()
        {
            if (!_closed)
            {
                FinishOpenHandle?.Invoke();
            }
        }

        public void Close()
        {
            OnClose();
        }

        protected virtual void OnClose()
        {
            OnFinishClose();
        }

        protected virtual void OnFinishClose()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            UIMan.Instance.OnViewClosed(this);
            if (GameObject != null)
            {
                UnityEngine.Object.Destroy(GameObject);
            }
        }
    }
}
