/*
 * Result popup shown after a lottery spin. A rewardType of 1 shows the cash view with the amount;
 * any other type shows the cashout view. Init wires two buttons: collecting just closes, while
 * cashout closes and then opens the withdrawal popup. InitData must follow Init, and a null result
 * leaves both views as the prefab set them.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PopupFinalrewardAward : PopupBase
    {
        #region Variables

        private RectTransform cash;
        private RectTransform cashout;
        private UIButton btnCashout;
        private TextMeshProUGUI lableCashNumber;
        private RectTransform lableCashoutNumber;
        private UIButton btnCash;

        #endregion

        #region init

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            cash = FindUI<RectTransform>("cash");
            cashout = FindUI<RectTransform>("cashout");
            btnCashout = FindUI<UIButton>("btn_cashout");
            lableCashNumber = FindUI<TextMeshProUGUI>("lable_cash_number");
            lableCashoutNumber = FindUI<RectTransform>("lable_cashout_number");
            btnCash = FindUI<UIButton>("btn_cash");
        }

        #endregion

        #region Private methods

        public override void Init()
        {
            base.Init();
            btnCashout.onClick.AddListener(OnClickCashout);
            btnCash.onClick.AddListener(OnClickGetReward);
        }

        LuckydrawResult _result;

        public void InitData(LuckydrawResult result)
        {
            _result = result;

            // A null result skips both views, but the interstitial below is still requested.
            if (_result != null)
            {
                if (_result.rewardType == 1)
                {
                    InitAwardCash();
                }
                else
                {
                    InitAwardCashout();
                }
            }

            Vendor.ShowInterstitial("2", null);
        }

        /// <summary>
        /// Needs _result to be set; it shows the amount followed by 元, so 0.3 gives 0.3元.
        /// </summary>
        public void InitAwardCash()
        {
            cash.gameObject.SetActive(true);
            cashout.gameObject.SetActive(false);
            lableCashNumber.text = $"{_result.rewardValue}元";
        }

        private void OnClickGetReward()
        {
            OnClose();
        }


        public void InitAwardCashout()
        {
            cash.gameObject.SetActive(false);
            cashout.gameObject.SetActive(true);
            lableCashNumber.text = $"{_result.rewardValue}元";
        }

        private void OnClickCashout()
        {
            // Closes this popup before opening the withdrawal popup, so the two are not stacked.
            OnClose();
            UI.OpenPopup<PopupWithdrawal>(G.Address.PopupWithdrawal, true);
        }

        #endregion
    }
}
