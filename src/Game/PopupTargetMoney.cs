/*
 * Shows a target red packet with a MoneyProgress sub-view and close, receive and record buttons.
 * Receiving passes the caller-set Data and OnClose to RedPacket.OnTargetReceive, so the popup
 * closes only when that callback runs.
 */
using LanvaTec.Data;
using UnityEngine;
using TMPro;

namespace Game
{
    public class PopupTargetMoney : PopupBase
    {
        private RectTransform root;
        private UIButton btnClose;
        private UIButton btnReceive;
        private UIButton btnRecord;
        private RectTransform moneyProgress;

        public RedpacketData Data;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            root = this.FindUI<RectTransform>("root");
            btnClose = this.FindUI<UIButton>("btn_close");
            btnReceive = this.FindUI<UIButton>("btn_receive");
            btnRecord = this.FindUI<UIButton>("btn_record");
            moneyProgress = this.FindUI<RectTransform>("money_progress");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnReceive.onClick.AddListener(OnReceiveEvent);
            btnRecord.onClick.AddListener(OnRecordEvent);
            UI.AddSubUI<MoneyProgress>(moneyProgress);

            // The close button stays hidden for G.InGame.redpackageButtonTime seconds after Init,
            // the same delay the super red-packet popup uses.
            btnClose.gameObject.SetActive(false);
            Delay(G.InGame.redpackageButtonTime, () => { btnClose.gameObject.SetActive(true); });
        }

        private void OnReceiveEvent()
        {
            RedPacket.OnTargetReceive(Data, OnClose);
        }

        private void OnRecordEvent()
        {            
        }
    }
}
