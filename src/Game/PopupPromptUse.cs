/*
 * Offers the player a randomly chosen skill, hammer or bomb. Init picks the type, hides the other
 * icon and sets the matching hint text. Using the skill asks GameController to hide this prompt
 * and then release the stored skill, while giving up only hides the prompt. Both buttons close
 * through GameController rather than OnClose; HidePanel is the public path to OnClose.
 */
using TMPro;
using UnityEngine;

namespace Game
{
    public class PopupPromptUse : PopupBase
    {
        private UIButton btnUse;
        private UIButton btnGiveup;
        private GameObject bomb;
        private GameObject hammer;
        private TextMeshProUGUI txtPrompt;

        private SkillType _type;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            btnUse = this.FindUI<UIButton>("btn_use");
            btnGiveup = this.FindUI<UIButton>("btn_giveup");
            bomb = this.FindObj<GameObject>("bomb");
            hammer = this.FindObj<GameObject>("hammer");
            txtPrompt = this.FindUI<TextMeshProUGUI>("txt_prompt");
        }

        public override void Init()
        {
            base.Init();

            // Only Hammer and Bomb are handled below. For any other value both icons stay visible
            // and the prompt text is left unchanged.
            _type = (SkillType)Tools.GetRandomNumber(1, 3);
            UI.AddSubUI<UISkillButton>(hammer);
            UI.AddSubUI<UISkillButton>(bomb);

            switch (_type)
            {
                case SkillType.Hammer:
                    bomb.SetActive(false);
                    txtPrompt.text = "敲击可消除任意小球！";
                    break;
                case SkillType.Bomb:
                    hammer.SetActive(false);
                    txtPrompt.text = "炸弹可消除任意小球!";
                    break;
            }

            btnGiveup.onClick.AddListener(OnGiveUpEvent);
            btnUse.onClick.AddListener(OnUsePropsEvent);
        }

        private void OnGiveUpEvent()
        {
            GameController.Instance.HidePromptUse();
        }

        private void OnUsePropsEvent()
        {
            // _type is kept in a field, so it is still available after the prompt is hidden.
            GameController.Instance.HidePromptUse();            
            GameController.Instance.ReleaseSkill(_type);            
        }
        
        public void HidePanel()
        {
            OnClose();
        }
    }
}
