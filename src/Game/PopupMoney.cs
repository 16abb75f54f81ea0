/*
 * Shows the doubled-reward text for a given amount. After 1.2 seconds it opens the red packet
 * through GameController and closes itself.
 */
using TMPro;

namespace Game
{
    public class PopupMoney : PopupBase
    {
        private TextMeshProUGUI txtRewards;

        private string describe;

        private int redEnvelopNum;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            txtRewards = this.FindUI<TextMeshProUGUI>("txt_rewards");
        }

        public void InitData(float moneyNum)
        {
            // The amount uses default float formatting inside a TextMeshPro color tag, so 0.2
            // appears as 0.2.
            describe = string.Format("看视频辛苦啦\r\n<#F4D405>获得翻倍奖励+{0}</color>", moneyNum);
            txtRewards.text = describe;

            Delay(1.2f, () => { GameController.Instance.ShowRedPacket(); OnClose(); });
        }

        private float moneyNum = 0.2f;
    }
}
