/*
 * Shows a super red packet with a MoneyProgress sub-view. Receiving passes Data and OnClose to
 * RedPacket.OnSuperReceive, which closes the popup through that callback. The caller must set Data
 * before the receive button is pressed.
 */
using LanvaTec.Data;
using UnityEngine;
using TMPro;

namespace Game
{
    public class PopupSuperMoney : PopupBase
    {
        private RectTransform root;
        private UIButton btnClose;
        private UIButton btnReceive;
        private RectTransform moneyProgress;

        public RedpacketData Data;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            root = this.FindUI<RectTransform>("root");
            btnClose = this.FindUI<UIButton>("btn_close");
            btnReceive = this.FindUI<UIButton>("btn_receive");
            moneyProgress = this.FindUI<RectTransform>("money_progress");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnReceive.onClick.AddListener(OnReceiveEvent);
            UI.AddSubUI<MoneyProgress>(moneyProgress);

            // The close button starts hidden and appears only after G.InGame.redpackageButtonTime
            // seconds, so the player cannot dismiss the popup right away.
            btnClose.gameObject.SetActive(false);
            Delay(G.InGame.redpackageButtonTime, () => { btnClose.gameObject.SetActive(true); });
        }

        private void OnReceiveEvent()
        {
            RedPacket.OnSuperReceive(Data, OnClose);
        }
    }
}
