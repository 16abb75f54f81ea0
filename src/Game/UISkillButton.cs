/*
 * A skill button whose skill type comes from an integer on the view. Clicks raise UseSkillEvent
 * with that type. Init also listens for an event named after the type's enum name, so each such
 * event reruns UpdateSkillNum.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class UISkillButton : ViewBase {
        protected UIButton btnSkill;
        protected GameObject numBg;
        protected UITextMeshPro txtSkillNum;
        protected GameObject iconTv;
        protected int skillType;
        
        public Action<SkillType> UseSkillEvent;
        
        protected override void OnCreateOver() {
            base.OnCreateOver();
            btnSkill = FindUI<UIButton>("btn_skill");
            numBg = FindObj<GameObject>("num_bg");
            txtSkillNum = FindUI<UITextMeshPro>("txt_skill_num");
            iconTv = FindObj<GameObject>("icon_tv");
            skillType = FindObj<int>("skill_type");
        }

        public override void Init() {
            base.Init();
            btnSkill.onClick.AddListener(() => { UseSkillEvent?.Invoke((SkillType)skillType); });
            UpdateSkillNum(null);
            AddEvent(((SkillType)skillType).ToString(), UpdateSkillNum);
        }

        /// <summary>
        /// The argument is ignored; the count is read from User.UserData, and types other than
        /// Hammer and Bomb count as 0. A count of 3 shows x3 on its background, while 0 hides the
        /// background and shows iconTv.
        /// </summary>
        public void UpdateSkillNum(object skillNum) {
            int newSkillNum = 0;
            switch ((SkillType)skillType) {
                case SkillType.Hammer:
                    newSkillNum = User.UserData.hammerNum;
                    break;
                case SkillType.Bomb:
                    newSkillNum = User.UserData.bombNum;
                    break;
            }
            numBg.gameObject.SetActive(newSkillNum > 0);
            iconTv.gameObject.SetActive(newSkillNum <= 0);
            txtSkillNum.text = $"x{newSkillNum}";
        }
    }
}
