/*
 * Lists withdrawal options and runs withdrawals. Init shows the balance and requests the withdraw
 * config. OnWithDrawConfig hides every pooled row, then fills rows in order: first one row per
 * entry of Vendor.GetLuckyWithdrawList, then one per configured item. CreateItem reuses pooled
 * rows by a running index and clones new ones only when the pool is short. A withdrawal result
 * with refresh set requests the config again, which rebuilds the list through the same path.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using LanvaTec.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class PopupWithdrawal : PopupBase {
        private RectTransform root;
        private UIButton btnClose;
        private UIButton btnRecord;
        private RectTransform content;
        private UITextMeshPro txtNumber;
        private UIButton btnDetails01;
        private UIButton btnDetails02;

        private List<WithdrawalItem> _withdrawItems = new List<WithdrawalItem>();

        private PopupRules _popupRules;

        private WithdrawConfig _config;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            btnClose = FindUI<UIButton>("btn_close");
            btnRecord = FindUI<UIButton>("btn_record");
            content = FindUI<RectTransform>("content");
            txtNumber = FindUI<UITextMeshPro>("txt_number");
            btnDetails01 = FindUI<UIButton>("btn_details01");
            btnDetails02 = FindUI<UIButton>("btn_details02");
        }

        public override void Init() {
            base.Init();
            btnClose.onClick.AddListener(OnClose);
            btnRecord.onClick.AddListener(OnRecordEvent);
            btnDetails01.onClick.AddListener(OnDetails1Event);
            btnDetails02.onClick.AddListener(OnDetails2Event);

            // The "N" format groups digits and shows two decimals according to the device culture,
            // so 1234.5 becomes 1,234.50 in a culture that groups with commas.
            txtNumber.text = $"{User.UserMoney.ToString("N")}元";

            Vendor.GetWithdrawConfig(OnWithDrawConfig);
            Vendor.ShowInterstitial("Common");
        }
        private void OnRecordEvent() {
            UI.OpenPopup<PopupWithdrawalRecord>(G.Address.PopupWithdrawalRecord);
        }

        private void OnDetails1Event() {
            _popupRules = UI.OpenPopup<PopupRules>(G.Address.PopupRules);
            _popupRules.RType = RulesType.ActivityRules;
            _popupRules.Content = "<size=55><#EE824D>提现失败原因包括：</color></size>\r\n" +
                "1.游戏未绑定微信\r\n2.微信未绑定银行卡\r\n3.玩家所在地区，网络波动导致\r\n\r\n" +
                "<size=55><#EE824D>提现失败解决方案：</color></size>\r\n" +
                "1.绑定微信且实名认证，其次绑定银行卡\r\n2.尝试切换网络状态或次日进行登录提现";
            _popupRules.InitRules();
        }

        private void OnDetails2Event() {
            StringBuilder str = new StringBuilder();
            // _config comes from OnWithDrawConfig; until that callback has run the text is empty.
            for (int i = 0; _config != null && i < _config.tipBarList.Length; i++) {
                str.Append(_config.tipBarList[i].ToString() + "\n");
            }
            _popupRules = UI.OpenPopup<PopupRules>(G.Address.PopupRules);
            _popupRules.RType = RulesType.CashoutInstructions;
            _popupRules.Content = str.ToString();
            _popupRules.InitRules();
        }

        private void OnWithDrawConfig(WithdrawConfig config) {
            // One index spans both sources, so 2 lucky entries and 3 configured items fill rows
            // 0-1 and then rows 2-4.
            int index = 0;
            _config = config;

            // Hides all rows first, so rows beyond the new total stay hidden after a smaller
            // rebuild.
            foreach (WithdrawalItem withdrawalItem in _withdrawItems) {
                withdrawalItem.Active = false;
            }

            // 拉宝奖励列表
            LuckyWithdrawConfig[] luckyConfigs = Vendor.GetLuckyWithdrawList();
            if (luckyConfigs != null) {
                for (int i = 0; i < luckyConfigs.Length; i++) {
                    WithdrawItem item = new WithdrawItem();
                    // Built ids start at 1000, so the first lucky entry is sent to GetWithdraw as
                    // 1000 and the second as 1001.
                    item.id = 1000 + i;
                    item.type = 1001;
                    item.balance = luckyConfigs[i].rewardValue;
                    // These fields are the same for every lucky entry; only balance and expireTime
                    // come from its config.
                    item.residue = -1;
                    item.tipBar1 = "<color=red>余额</color>满足即可提现";
                    item.totalDdays = 0;
                    item.totalLevel = 0;
                    item.expireTime = luckyConfigs[i].expireTimeStamp;
                    CreateItem(item, ref index);
                }
            }
            foreach (WithdrawItem item in _config.withdrawConfigs) {
                CreateItem(item, ref index);
            }
        }

        private void CreateItem(WithdrawItem item, ref int index) {
            WithdrawalItem itemBar;
            // A newly cloned row joins the pool, while a reused row is switched back on because
            // the config callback hid it.
            if (index >= _withdrawItems.Count) {
                itemBar = UI.AddSubUI<WithdrawalItem>(ResMan.Clone(G.Address.WithdrawalItem, content));
                _withdrawItems.Add(itemBar);
            } else {
                itemBar = _withdrawItems[index];
                itemBar.Active = true;
            }
            index++;
            // Assigned rather than added, so repeated rebuilds leave each row with a single
            // handler.
            itemBar.OnRewardEvent = OnRewardEvent;
            // The array holds days logged in, then Vendor.DailyRedPacketCount, then level, read
            // again at each build.
            itemBar.InitData(item, new int[] { _config.daysLogin, Vendor.DailyRedPacketCount, _config.level });
        }

        private void OnRewardEvent(WithdrawItem item) {
            Vendor.GetWithdraw(item.id, (withdrawresult) => {
                if (withdrawresult.Success) {
                    UI.OpenPopup<PopupMoneySuccess>(G.Address.PopupMoneySuccess);
                    UI.Toast($"您已成功提现!");
                }
                // Refresh is checked separately from Success, so a failed withdrawal can still
                // rebuild the list.
                if (withdrawresult.refresh) {Vendor.GetWithdrawConfig(OnWithDrawConfig);}
            });
        }
    }
}
