/*
 * Shows the player's balance against a fixed target of 300 and opens the withdrawal popup from its
 * button. Init hides the whole view and returns early once the balance reaches the target.
 * Otherwise it fills the bar with balance / 300 and writes both values; a balance of 150 gives
 * half a bar.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Game
{
    public class GameMoneyProgress : ViewBase
    {
        protected Image slider;
        protected UIButton btnTask;
        protected TextMeshProUGUI txtSlider;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            slider = this.FindUI<Image>("slider");
            btnTask = this.FindUI<UIButton>("btn_task");
            txtSlider = this.FindUI<TextMeshProUGUI>("txt_slider");
        }

        /// <summary>
        /// The balance is read from User.UserMoney on each access, but the bar and label are set
        /// only in Init.
        /// </summary>
        float curBalance => User.UserMoney;
        float targetBalance => 300f;
        public override void Init()
        {
            base.Init();
            if(curBalance >= targetBalance) {
                IsActive = false;
                return;
            } 
            
            slider.fillAmount = curBalance / targetBalance;
            txtSlider.text = string.Format("{00:N}/{1}", Mathf.Min(curBalance, targetBalance), targetBalance);
            btnTask.onClick.AddListener(() =>
            {
                UI.OpenPopup<PopupWithdrawal>(G.Address.PopupWithdrawal);
            });
        }

        public bool IsActive
        {
            get => curBalance >= targetBalance;
            set => GameObject.SetActive(value);
        }

        public float GetHight => RectTransform.rect.height;
    }
}
