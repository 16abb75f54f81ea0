using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FinalRewardLotteryCell : ViewBase
    {
        TextMeshProUGUI txtTitle;
        TextMeshProUGUI txtMoney;
        Image image;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            txtTitle = this.FindUI<TextMeshProUGUI>("txt_title");
            txtMoney = this.FindUI<TextMeshProUGUI>("txt_money");
            image = this.FindUI<Image>("image");
        }

        /// <summary>
        /// The cell can be reused, so both optional parts are hidden first and only the one
        /// matching rewardType is shown.
        /// </summary>
        public void InitWithData(LuckydrawData data,bool randomMoney = false)
        {
            image.gameObject.SetActive(false);
            txtMoney.gameObject.SetActive(false);
            
            if (data.rewardType == 1)
            {
                image.gameObject.SetActive(true);
                // This shift adds to the current position, so each call with rewardType 1 moves
                // the title another 30 up.
                Vector3 pos = txtTitle.transform.localPosition;
                pos.y += 30;
                txtTitle.transform.localPosition = pos;
            }
            else
            {
                txtMoney.gameObject.SetActive(true);
                // With randomMoney the amount is hidden behind question marks.
                txtMoney.text = randomMoney ? "???元" : $"{data.rewardValue}元";
            }
            
            txtTitle.text = data.info;
        }
    }
}
