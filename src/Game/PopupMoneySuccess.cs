/*
 * Shows a success popup with no wired buttons. Init schedules OnClose, so the popup closes itself
 * two seconds after opening.
 */
using UnityEngine;
using TMPro;

namespace Game
{
    public class PopupMoneySuccess : PopupBase
    {
        private TextMeshProUGUI txtMoney;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            txtMoney = this.FindUI<TextMeshProUGUI>("txt_money");
        }

        public override void Init()
        {
            base.Init();

            Delay(2f, OnClose);
        }
    }
}
