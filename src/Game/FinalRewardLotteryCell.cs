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
        Vector3 _titlePos;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            txtTitle = this.FindUI<TextMeshProUGUI>("txt_title");
            txtMoney = this.FindUI<TextMeshProUGUI>("txt_money");
            image = this.FindUI<Image>("image");
            _titlePos = txtTitle.transform.localPosition;
        }

        /// <summary>
        /// The cell can be reused, so both optional parts are hidden and the title put back first,
        /// and only the part matching rewardType is shown.
        /// </summary>
        public void InitWithData(LuckydrawData data,bool randomMoney = false)
        {
            image.gameObject.SetActive(false);
            txtMoney.gameObject.SetActive(false);
            txtTitle.transform.localPosition = _titlePos;
            
            if (data.rewardType == 1)
            {
                image.gameObject.SetActive(true);
                // The title sits 30 above its layout position.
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
