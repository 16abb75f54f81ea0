using System.Globalization;
using LanvaTec.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class PopupWithdrawalRecord:PopupBase
    {
        private RectTransform root;
        private UIButton btnClose;
        private RectTransform content;
        private UITextMeshPro txtMoney;

        /// <summary>
        /// Running total of successful withdrawals. It starts at 0 and is never reset, so it adds
        /// up across every record callback.
        /// </summary>
        private float moneyNume;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            btnClose = FindUI<UIButton>("btn_close");
            content = FindUI<RectTransform>("content");
            txtMoney = FindUI<UITextMeshPro>("txt_money");
        }

        public override void Init() {
            base.Init();
            btnClose.onClick.AddListener(OnClose);
            Vendor.GetWithdrawRecord(OnWithdrawRecord);

            // Shows 0.00元 until the records arrive. "F" gives two decimals, so 12.5 shows as
            // 12.50.
            txtMoney.text = $"<color=yellow>{moneyNume.ToString("F")}元</color>";
            Vendor.ShowInterstitial("Common");
        }

        /// <summary>
        /// Each record clones a new row; rows are not pooled. Only status 1 adds to the total:
        /// amounts "0.3"(1), "5"(2), "1"(1) give 1.30元. Amounts are read with a dot decimal, whatever
        /// the device culture; float.Parse throws on an amount that is not numeric.
        /// </summary>
        private void OnWithdrawRecord(WithdrawRecodeItem[] items) {
            for (int i = 0; i < items.Length; i++) {
                CreateItem(items[i]);
                moneyNume += (items[i].status == 1) ? float.Parse(items[i].amount, CultureInfo.InvariantCulture) : 0;
            }
            txtMoney.text = $"<color=yellow>{moneyNume.ToString("F")}元</color>";
        }

        private void CreateItem(WithdrawRecodeItem item) {
            RecordItem itemBar = UI.AddSubUI<RecordItem>(ResMan.Clone(G.Address.RecordItem, content));
            itemBar.InitData(item);
        }
    }
}
