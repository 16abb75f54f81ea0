/*
 * First-play hand guide popup; its close button closes the popup, clears User.IsGuide, and then
 * starts the target animation in GameController.
 */
using LanvaTec.DataUtils/*CollectExcludeNamespace*/;
using TMPro;
using UnityEngine;
using UnityEngine.UI/*CollectExcludeNamespace*/;

namespace Game
{
    /// <summary>
    /// 新手指引
    /// </summary>
    public class PopupGuideHand : PopupBase
    {
        #region Variables

        RectTransform root;
        UIButton btnClose;
        

        #endregion

        #region UI

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            btnClose = FindUI<UIButton>("btn_close");
        }

        #endregion

        #region Private Methods

        public override void Init()
        {
            base.Init();
            btnClose.onClick.AddListener(OnCloseEvent);
        }

        private void OnCloseEvent()
        {
            OnClose();
            User.IsGuide = false;
            GameController.Instance.ShowTargetAnimation();
        }

        #endregion
    }
}
