/*
 * Daily sign-in popup. Init shows the days left until the cash reward, chooses which of the finish
 * and receive buttons is visible, and builds one SigninItem per reward config. Receiving calls
 * Vendor.StartSignIn. On success, the items are refreshed from new sign-in data, a money reward
 * popup opens with the returned amount, and the buttons are refreshed.
 */
using LanvaTec;
using LanvaTec.Data;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace Game
{
    public class PopupSignIn : PopupBase
    {
        protected UIButton btnClose;
        protected UIButton btnFinish;
        protected UIButton btnReceive;
        protected RectTransform content;
        protected TextMeshProUGUI txtTitle;

        private bool _isSignIn = false;

        /// <summary>
        /// Items are cloned once and reused across later UpdateItem calls, indexed by day minus
        /// one.
        /// </summary>
        private List<SigninItem> _signinItems;
        private PopupRewardProps _popupReward;

        private int _today;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();

            btnClose = this.FindUI<UIButton>("btn_close");
            btnFinish = this.FindUI<UIButton>("btn_finish");
            btnReceive = this.FindUI<UIButton>("btn_receive");
            content = this.FindUI<RectTransform>("content");
            txtTitle = this.FindUI<TextMeshProUGUI>("txt_title");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnFinish.onClick.AddListener(OnFinishClick);
            btnReceive.onClick.AddListener(OnReveiveClick);

            txtTitle.text = string.Format("再签到<color=yellow>{0}天</color>，可获得<color=yellow>现金奖励</color>", Vendor.GetCashDayCount());
            _signinItems = new List<SigninItem>();
            RefreshButton();
            UpdateItem(Vendor.GetSignInVO());
        }

        private void UpdateItem(SigninData signInVo)
        {
            // Reset on each pass so only one item per pass can be flagged.
            _isSignIn = false;
            for (int i = 0; i < signInVo.rewardConfList.Length; i++)
            {
                SigninItem item;
                // New items are cloned only when the list is shorter than the config. If the
                // config shrinks, the extra items are left as they are.
                if (_signinItems.Count <= i)
                {
                    var itemGo = ResMan.Clone(G.Address.SigninItem, content);
                    item = UI.AddSubUI<SigninItem>(itemGo);
                    _signinItems.Add(item);
                } else
                {
                    item = _signinItems[i];
                }
                RefreshData(item, signInVo.rewardConfList[i], i + 1);
            }
        }

        private void RefreshData(SigninItem item, SigninRewardConfig rewardItem, int day)
        {
            // While today can still be signed, the first config with targetTag 0 gets true as its
            // third argument and every later one gets false. Example: tags 1,1,0,0 flag day 3
            // only.
            if (Vendor.CanTodaySign)
            {
                if (rewardItem.targetTag == 0)
                {
                    item.InitData(rewardItem, day, !_isSignIn);
                    _isSignIn = true;
                    return;
                }
            }
            item.InitData(rewardItem, day, false);
        }

        private void RefreshButton()
        {
            btnFinish.gameObject.SetActive(!Vendor.CanTodaySign);
            // Exactly one of the two buttons is shown, chosen by Vendor.CanTodaySign.
            btnReceive.gameObject.SetActive(Vendor.CanTodaySign);
        }

        private void OnFinishClick()
        {
            UI.Toast("明日可签到");
        }

        private void OnReveiveClick()
        {
            Vendor.StartSignIn(OnRewardCallBack);
        }

        private void OnRewardCallBack(SignInRewardData data)
        {
            if (data.Success)
            {
                UpdateItem(Vendor.GetSignInVO());
                
                _popupReward = UI.OpenPopup<PopupRewardProps>(G.Address.PopupRewardProps, true);
                // float.Parse with the invariant culture reads "0.5" as 0.5 on any locale and
                // throws on text it cannot parse. A failed sign-in does nothing here.
                _popupReward.InitData(RewardType.Money, float.Parse(data.amount, CultureInfo.InvariantCulture));

                RefreshButton();
            }
        }
    }
}
