/*
 * Login popup that calls Vendor.WXBind only while the agreement toggle is on. The two agreement
 * buttons open Vendor URLs, and tapping the background closes the popup.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Game {
    public class PopupWeixin : PopupBase {
        
        #region UI绑定

        private UIButton btnLogin;                // 立即登录
        private UIButton btnAgree;                // 同意协议
        private UIButton btnPrivacy;              // 用户隐私
        private UIButton btnUser;                 // 用户协议
        private UIButton background;              // 关闭弹窗

        private GameObject agreeIcon;             // √符号         

        #endregion UI绑定

        /// <summary>
        /// Starts true, but Init flips it once through OnAgreeEvent, so the popup opens with the
        /// toggle off and the tick hidden.
        /// </summary>
        private bool _isAgree = true;          // 是否同意协议

        protected override void OnCreateOver() {
            base.OnCreateOver();
            btnLogin = FindUI<UIButton>("btn_login");
            btnAgree = FindUI<UIButton>("btn_agree");
            btnPrivacy = FindUI<UIButton>("btn_privacy");
            btnUser = FindUI<UIButton>("btn_user");
            background = FindUI<UIButton>("background");

            agreeIcon = FindObj<GameObject>("agree_icon");
        }

        public override void Init() {
            base.Init();

            btnLogin.onClick.AddListener(OnLoginEvent);
            btnAgree.onClick.AddListener(OnAgreeEvent);
            btnPrivacy.onClick.AddListener(OnPrivacyEvent);
            btnUser.onClick.AddListener(OnUserEvent);
            background.onClick.AddListener(OnClose);

            OnAgreeEvent();
        }

        // 立即登录
        private void OnLoginEvent() {
            // Without agreement, a toast asks the user to agree and no bind request is sent.
            if (!_isAgree) {
                UI.Toast("请同意协议后再次登录");
                return;
            }

            // The message is toasted on success and on failure; only success closes the popup.
            Vendor.WXBind((isSuccess, message) => {
                UI.Toast(message);
                if (isSuccess) {
                    OnClose();
                }
            });
        }

        // 用户协议
        private void OnUserEvent() {
            Vendor.OpenTermsURL();
        }

        // 隐私协议
        private void OnPrivacyEvent() {
            Vendor.OpenPrivacyURL();
        }

        // 同意协议
        private void OnAgreeEvent() {
            // Each tap flips the flag and keeps the tick icon in step with it.
            _isAgree = !_isAgree;
            agreeIcon.SetActive(_isAgree);
        }
    }
}
