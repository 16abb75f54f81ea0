/*
 * Draws one sign-in day cell. InitData casts the config's integer reward type and target tag to
 * enums, sets the day label and calls RefreshData. RefreshData sets the overlay objects from the
 * target tag, and sets the icon, background sprite and label color from the reward type and from
 * whether the day can be signed.
 */
using LanvaTec.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class SigninItem : ViewBase {
        protected UnityEngine.UI.Image icon;
        protected TextMeshProUGUI txtDay;
        protected GameObject mask;
        protected GameObject iconMoney;
        protected GameObject moneyMask;
        protected GameObject confirm;
        protected Color todayColor;
        protected Color greenColor;
        protected Color purpleColor;
        protected UnityEngine.UI.Image iconBg;


        private SignInRewardType _rewardType;
        private SignInTargetTag _targetTag;
        private bool _canSign;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            icon = FindUI<UnityEngine.UI.Image>("icon");
            txtDay = FindUI<TextMeshProUGUI>("txt_day");
            mask = FindObj<GameObject>("mask");
            iconMoney = FindObj<GameObject>("icon_money");
            moneyMask = FindObj<GameObject>("money_mask");
            confirm = FindObj<GameObject>("confirm");
            // The three colors are read from the view by name, not set in code.
            todayColor = FindObj<Color>("today_color");
            greenColor = FindObj<Color>("green_color");
            purpleColor = FindObj<Color>("purple_color");
            iconBg = FindUI<UnityEngine.UI.Image>("icon_bg");
        }

        public void InitData(SigninRewardConfig rewardItem, int day, bool canSign) {
            _rewardType = (SignInRewardType)rewardItem.rewardType;
            _targetTag = (SignInTargetTag)rewardItem.targetTag;
            _canSign = canSign;

            txtDay.text = $"第{day}天";
            RefreshData();
        }

        private void RefreshData() {
            // TargetTag1 shows confirm, mask and moneyMask, TargetTag0 shows iconMoney, and any
            // other tag shows none of them.
            confirm.SetActive(_targetTag == SignInTargetTag.TargetTag1);
            mask.SetActive(_targetTag == SignInTargetTag.TargetTag1);
            moneyMask.SetActive(_targetTag == SignInTargetTag.TargetTag1);
            iconMoney.SetActive(_targetTag == SignInTargetTag.TargetTag0);
            

            // Money rewards then hide iconMoney and moneyMask whatever the tag, so only confirm
            // and mask can remain visible.
            if (_rewardType == SignInRewardType.Money) {
                SpritesUtill.SetSprite(icon, "hongbao", SpritesType.SignInAtlas);
                // A signable cell uses the yellow background and todayColor; otherwise money
                // rewards use purple and other rewards use green.
                SpritesUtill.SetSprite(iconBg, _canSign ? "yellow" : "purple", SpritesType.SignInAtlas);
                txtDay.color = _canSign ? todayColor : purpleColor;
                iconMoney.SetActive(false);
                moneyMask.SetActive(false);
            } else {
                SpritesUtill.SetSprite(icon, "libao", SpritesType.SignInAtlas);
                SpritesUtill.SetSprite(iconBg, _canSign ? "yellow" : "green", SpritesType.SignInAtlas);
                txtDay.color = _canSign ? todayColor : greenColor;
            }

            // Resizes the image to the sprite just set.
            icon.SetNativeSize();
        }
    }
}
