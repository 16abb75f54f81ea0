/*
 * Shows a text panel for either activity rules or cash-out instructions, and both buttons close
 * it. The caller sets Content and RType, then calls InitRules to apply them.
 */
using LanvaTec;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PopupRules : PopupBase
    {
        TextMeshProUGUI labelInfo;
        UIButton btnClose;
        UIButton btnOk;
        GameObject titleRules;
        GameObject titleInstructions;

        public string Content;
        public RulesType RType;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            labelInfo = this.FindUI<TextMeshProUGUI>("label_info");
            btnClose = this.FindUI<UIButton>("btn_close");
            btnOk = this.FindUI<UIButton>("btn_ok");
            titleRules = this.FindObj<GameObject>("title_rules");
            titleInstructions = this.FindObj<GameObject>("title_instructions");
        }

        public override void Init()
        {
            base.Init();
            btnClose.onClick.AddListener(OnClose);
            btnOk.onClick.AddListener(OnClose);
        }
        public void InitRules()
        {
            // Exactly one title is shown for each of the two known types, and any other RType
            // hides both.
            titleRules.SetActive(RType == RulesType.ActivityRules);
            titleInstructions.SetActive(RType == RulesType.CashoutInstructions);
            labelInfo.text = Content;
        }
    }
}
