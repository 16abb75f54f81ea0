using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A window on the popup layer. Its "root" node, when present, scales in on open.
    /// IsShowPopup is true while any opened popup is still open.
    /// </summary>
    public class PopupBase : WindowBase
    {
        private static int _openCount;
        private bool _counted;

        public static bool IsShowPopup => _openCount > 0;

        protected override void OnOpen()
        {
            if (!_counted)
            {
                _counted = true;
                _openCount++;
            }
            var root = FindUI<RectTransform>("root");
            if (root == null)
            {
                OnFinishOpen();
                return;
            }
            root.localScale = Vector3.one * 0.8f;
            root.DOScale(1f, 0.2f).OnComplete(OnFinishOpen);
        }

        protected override void OnFinishClose()
        {
            if (_counted)
            {
                _counted = false;
                _openCount--;
            }
            base.OnFinishClose();
        }
    }
}
