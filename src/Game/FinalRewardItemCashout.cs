/*
 * Shows one cashout reward entry. OnCreateOver looks up the bar and two labels, and InitWithData
 * copies a FinalRewardItemCashoutVO into them: the bar fill, the current/total counts and the
 * watermelon number.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Game
{
    public class FinalRewardItemCashout : ViewBase
    {
        protected Image progressCashoutBar;
        protected TextMeshProUGUI progressCashoutLabel;
        protected TextMeshProUGUI txtNumber;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            progressCashoutBar = this.FindUI<Image>("progress_cashout_bar");
            progressCashoutLabel = this.FindUI<TextMeshProUGUI>("progress_cashout_label");
            txtNumber = this.FindUI<TextMeshProUGUI>("txt_number");
        }

        public void InitWithData(FinalRewardItemCashoutVO vo)
        {
            // Unity's Image clamps fillAmount to 0–1, so Progress works as a fraction; 3 of 10
            // would be 0.3.
            progressCashoutBar.fillAmount = vo.Progress;
            progressCashoutLabel.text = $"{vo.currentNumber}/{vo.totalNumber}";
            txtNumber.text = vo.watermelonNumber.ToString();
        }
    }
}
