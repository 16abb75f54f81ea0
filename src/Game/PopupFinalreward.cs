/*
 * Final reward popup that lists one lottery item per entry from Vendor.GetLuckyDrawData, shows a
 * cashout progress item and the bonus figures, and opens the rules or lottery popups. Each lottery
 * item reports clicks through OnClickLottery, which fetches the draw config and then opens
 * PopupFinalrewardLottery with that item's ID. Items report timeouts through a callback that
 * recounts the live items and resizes the scroll view. This way the list height follows how many
 * items are still active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Game.UI;

namespace Game
{
    public class PopupFinalreward : PopupBase
    {
        #region Variables

        protected RectTransform root;
        protected UIButton btnClose;
        protected ScrollRect scrollview;
        protected RectTransform content;
        protected RectTransform finalrewordItemCashout;
        protected UIButton btnRules;
        protected UITextMeshPro txtMoney;
        protected TMPro.TextMeshProUGUI txtYesterdayMoney;
        private float _bonusCashNumber;
        private int _bonusPerNumber;
        private float _userMoneyNumber;
        private bool _debugTestLottery;
        private int[] _lotteryIndexPool = { 1, 3, 5, 7 };

        #endregion

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            btnClose = FindUI<UIButton>("btn_close");
            scrollview = FindUI<ScrollRect>("scrollView");
            content = FindUI<RectTransform>("content");
            finalrewordItemCashout = FindUI<RectTransform>("finalreword_item_cashout");
            btnRules = FindUI<UIButton>("btn_rules");
            txtMoney = FindUI<UITextMeshPro>("txt_money");
            txtYesterdayMoney = FindUI<TMPro.TextMeshProUGUI>("txt_yesterday_money");
        }

        public override void Init()
        {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnRules.onClick.AddListener(OnClickHelp);
            // These are cached once per Init, so later changes to the Vendor or User values do not
            // reach the labels.
            _bonusCashNumber = Vendor.FinalRewardCashNumber;
            _bonusPerNumber = Vendor.FinalRewardPerBonusNumber;
            _userMoneyNumber = User.UserMoney;
            _debugTestLottery = false;

            var list = Vendor.GetLuckyDrawData();

            // With no data, _itemList stays unset, and UpdateListHeight then counts zero items.
            if (list != null && list.Count > 0)
            {
                _itemList = new List<FinalRewardItemLottery>(list.Count);

                for (int i = 0; i < list.Count; i++)
                {
                    var go = ResMan.Clone(G.Address.FinalrewardItemLottery, content);
                    if (go == null)
                    {
                        // A failed clone ends the loop, so only the items built up to that point
                        // are listed.
                        break;
                    }

                    var item = UI.AddSubUI<FinalRewardItemLottery>(go);

                    go.name = $"item_lottery_{i}";
                    item.InitWithData(list[i]);
                    item.OnLotteryHandle = OnClickLottery;
                    // A timeout from any item triggers a full recount; the item passed in is not
                    // used.
                    item.OnTimeoutHandle = (timeoutItem) => { UpdateListHeight(); };

                    _itemList.Add(item);
                }
            }

            UpdateListHeight();

            _rewardItemCashout = UI.AddSubUI<FinalRewardItemCashout>(finalrewordItemCashout);
            // Shows progress toward the next draw: NextDrawWatermelon 10 and NextDrawGap 3 give 7
            // of 10, with 3 still needed.
            _rewardItemCashout.InitWithData(new FinalRewardItemCashoutVO()
            {
                id = "1",
                currentNumber = global::Vendor.NextDrawWatermelon - global::Vendor.NextDrawGap,
                totalNumber = global::Vendor.NextDrawWatermelon,
                watermelonNumber = global::Vendor.NextDrawGap
            });

            // Resets the scroll content to its origin after the list is built.
            content.anchoredPosition = Vector2.zero;
            InitBonusInfo();
            Vendor.ShowInterstitial("2", null);
        }

        List<FinalRewardItemLotteryVO> _lotteryVOList;

        List<FinalRewardItemLottery> _itemList;

        /// <summary>
        /// Counts the items whose IsTimeout is false and passes that count, with the fixed sizes
        /// shown, to ScrollSizeFitter, so timed-out items stop taking height.
        /// </summary>
        public void UpdateListHeight()
        {
            int activeItem = 0;

            if (_itemList != null && _itemList.Count > 0)
                foreach (var item in _itemList)
                {
                    if (!item.IsTimeout)
                    {
                        activeItem++;
                    }
                }

            ScrollSizeFitter.UpdateHeight(scrollview, activeItem, 638, 0, 288);
        }

        FinalRewardItemCashout _rewardItemCashout;

        private void InitBonusInfo()
        {
            // F1 keeps one decimal, so 12.34 shows as 12.3.
            txtMoney.text = $"{_bonusCashNumber:F1}";
            txtYesterdayMoney.text = $"{_bonusPerNumber}";
        }

        private void OnClickLottery(FinalRewardItemLottery item)
        {
            CallLottery(item.ID);
        }

        private void CallLottery(long id)
        {
            // The lottery popup opens only inside this callback, after the config arrives, and
            // carries the clicked item's id together with the fetched data.
            Vendor.GetLuckyDrawConfig((LuckydrawData[] datas) =>
            {
                OpenPopup<PopupFinalrewardLottery>(G.Address.PopupFinalLottery, true).InitData(new LuckyDrawVO()
                {
                    id = id,
                    datas = datas
                });
            });
        }

        private void OnClickCashout()
        {
            ShowToastInfo("还未满足提现条件!");
        }

        private void OnClickAddProgress()
        {
            ShowToastInfo("合成大西瓜可快速增加进度");
        }

        private void OnClickHelp()
        {
            var popup = OpenPopup<PopupRules>(G.Address.PopupRules, true);
            popup.RType = RulesType.ActivityRules;
            // Type and content are set before InitRules so that the rules view is built from them.
            popup.Content =
                "<size=55><#EE824D>提现失败原因包括：</color></size>\r\n1.游戏未绑定微信\r\n2.微信未绑定银行卡\r\n3.玩家所在地区，网络波动导致\r\n\r\n<size=55><#EE824D>提现失败解决方案：</color></size>\r\n1.绑定微信且实名认证，其次绑定银行卡\r\n2.尝试切换网络状态或次日进行登录提现";
            popup.InitRules();
        }

        private void OnClickAnalytics()
        {
            ShowToastInfo("数据只能在第三方平台查看");
        }

        private void ShowToastInfo(string content)
        {
            
        }
    }
}
