/*
 * Shows a new-user red-packet amount and lets the player claim it. InitData stores the
 * RedpacketData and formats its configured value, and the reward button passes that data and
 * OnClose to RedPacket.OnNewReceive. InitData must run before the reward button is used, because
 * Data is read there.
 */
using LanvaTec.Data;
using UnityEngine;
using TMPro;

namespace Game
{
    public class PopupNewMoney : PopupBase
    {
        protected RectTransform root;
        protected UIButton btnClose;
        protected UIButton btnReward;
        protected UITextMeshPro txtMoney;

        public RedpacketData Data;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            root = this.FindUI<RectTransform>("root");
            btnClose = this.FindUI<UIButton>("btn_close");
            btnReward = this.FindUI<UIButton>("btn_reward");
            txtMoney = this.FindUI<UITextMeshPro>("txt_money");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnReward.onClick.AddListener(OnRewardEvent);
        }

        public void InitData(RedpacketData data)
        {
            Data = data;
            // The "F" format gives fixed-point output with the current culture's default decimal
            // count, typically two, so 1.5 shows as "1.50元".
            txtMoney.text = Data.Config.value.ToString("F") + "元";
        }

        private void OnRewardEvent()
        {
            RedPacket.OnNewReceive(Data, OnClose);
        }
    }
}
