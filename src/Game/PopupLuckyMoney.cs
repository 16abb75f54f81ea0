/*
 * Shows a lucky red-packet popup with an embedded MoneyProgress sub-view. Receiving hands OnClose
 * to RedPacket.OnLuckyReceive as a callback, while the record button simply closes the popup.
 */
using LanvaTec.Data;
using UnityEngine;
using TMPro;

namespace Game
{
    public class PopupLuckyMoney : PopupBase
    {
        private RectTransform root;
        private UIButton btnReceive;
        private UIButton btnRecord;
        private RectTransform moneyProgress;

        public RedpacketData Data;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            root = this.FindUI<RectTransform>("root");
            btnReceive = this.FindUI<UIButton>("btn_receive");
            btnRecord = this.FindUI<UIButton>("btn_record");
            moneyProgress = this.FindUI<RectTransform>("money_progress");
        }

        public override void Init()
        {
            base.Init();

            btnReceive.onClick.AddListener(OnReceiveEvent);
            btnRecord.onClick.AddListener(OnRecordEvent);
            UI.AddSubUI<MoneyProgress>(moneyProgress);
        }

        private void OnReceiveEvent()
        {
            // OnClose is passed as the callback rather than called, so the popup stays open until
            // RedPacket invokes it.
            RedPacket.OnLuckyReceive(OnClose);
        }

        private void OnRecordEvent()
        {
            OnClose();
        }
    }
}
