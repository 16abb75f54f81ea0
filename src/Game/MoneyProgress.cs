/*
 * Shows the user's balance as a bar toward a fixed target of 300, with a withdrawal button; once
 * the balance reaches the target, the whole bar is hidden instead.
 */
using DG.Tweening;
using LanvaTec.DataUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Game.UI;

namespace Game
{
    /// <summary>
    /// 我的钱进度条
    /// </summary>
    public class MoneyProgress : ViewBase
    {
        #region UI Variables

        private Image slider;
        private TextMeshProUGUI txtProgress;
        private UIButton btnWithdrawal;
        private GameObject moneyProgress;

        #endregion

        #region Unity Methods

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            slider = FindUI<Image>("slider");
            txtProgress = FindUI<TextMeshProUGUI>("txt_progress");
            btnWithdrawal = FindUI<UIButton>("btn_withdrawal");
            moneyProgress = FindObj<GameObject>("money_progress");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads User.UserMoney on every access, so each use in Init sees the balance at that
        /// moment.
        /// </summary>
        private float currentBalance => User.UserMoney;
        private const float targetBalance = 300;

        #endregion

        #region Public Methods

        public override void Init()
        {
            base.Init();
            // At or above 300 the bar is hidden and Init returns before any click listener is
            // added.
            if (currentBalance >= targetBalance)
            {
                moneyProgress.SetActive(false);
                return;
            }

            // A balance of 120 gives a fill of 0.4 and text like 120.00/300, since N formats with
            // two decimals by default.
            slider.fillAmount = currentBalance / targetBalance;
            txtProgress.text = $"{Mathf.Min(currentBalance, targetBalance):N}/{targetBalance}";

            btnWithdrawal.onClick.AddListener(
                () => { OpenPopup<PopupWithdrawal>(G.Address.PopupWithdrawal, true); });
        }

        #endregion
    }
}
