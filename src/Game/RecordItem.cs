/*
 * Fills one withdrawal record row: it splits the date into two labels, maps the status to a label
 * and shows the amount with 元.
 */
using LanvaTec.Data;
using TMPro;
using UnityEngine.UI;
namespace Game {
    public class RecordItem : ViewBase {
        protected UITextMeshPro txtMonth;
        protected UITextMeshPro txtScore;
        protected UITextMeshPro txtMoney;
        protected UITextMeshPro txtSuccess;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            txtMonth = FindUI<UITextMeshPro>("txt_month");
            txtScore = FindUI<UITextMeshPro>("txt_score");
            txtMoney = FindUI<UITextMeshPro>("txt_money");
            txtSuccess = FindUI<UITextMeshPro>("txt_success");

        }

        public void InitData(WithdrawRecodeItem item) {
            // The part before the first space goes to txtMonth and the next part to txtScore; a
            // date with no space makes index 1 throw.
            txtMonth.text = item.date.Split(' ')[0];
            txtScore.text = item.date.Split(' ')[1];

            // Status 1 shows success, 2 shows failure, and any other value shows the under-review
            // label.
            txtSuccess.text = item.status == 1 ? "成功提现" :
                item.status == 2 ? "提现失败" : "审核中";

            txtMoney.text = $"{item.amount}元";
        }
    }

}
