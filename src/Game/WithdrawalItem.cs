/*
 * Fills one row of a withdrawal list. InitData copies login days, daily red-packet count and level
 * from playerData, shows the item's labels and wires btnReward. InitDescribe chooses the
 * description, progress text and fill for the item's type and sets isCanWithdraw and isCheating.
 * The click handler reads those flags to choose between raising OnRewardEvent and a toast. Type
 * 1001 items also run a countdown coroutine that deactivates the row's GameObject once the expiry
 * passes.
 */
using System.Collections;
using System.Globalization;
using LanvaTec;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class WithdrawalItem : ViewBase
    {
        //区分一二
        private UIButton btnReward;
        /// <summary>
        /// btnReward shows while the item's residue is nonzero and btnReward2 when it is zero; only
        /// btnReward gets a listener.
        /// </summary>
        private UIButton btnReward2;
        private UITextMeshPro txtTime;

        //左侧角标
        private GameObject walfareBg;
        private UITextMeshPro txtWelfare;

        //金额显示
        private UITextMeshPro txtMoney;

        //进度条
        private TextMeshProUGUI txtSlider;
        private Image slider;
        private TextMeshProUGUI txtDescribe; //达标条件
        private TextMeshProUGUI txtReward; //领取文字

        private WithdrawItem _item;

        public System.Action<WithdrawItem> OnRewardEvent;

        private int playerLevel;
        private int playerDaysLogin;
        private int playerDailyRedPacketCount;
        /// <summary>
        /// Both are cleared by each InitData call before InitDescribe sets them, so values from a
        /// previous item never carry over.
        /// </summary>
        private bool isCanWithdraw;
        private bool isCheating;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            btnReward = FindUI<UIButton>("btn_reward");
            btnReward2 = FindUI<UIButton>("btn_reward2");
            txtTime = FindUI<UITextMeshPro>("txt_time");

            walfareBg = FindObj<GameObject>("walfare_bg");
            txtWelfare = FindUI<UITextMeshPro>("txt_welfare");
            txtMoney = FindUI<UITextMeshPro>("txt_money");

            txtSlider = FindUI<TextMeshProUGUI>("txt_slider");
            slider = FindUI<Image>("slider");
            txtDescribe = FindUI<TextMeshProUGUI>("txt_describe");
            txtReward = FindUI<TextMeshProUGUI>("txt_reward");
        }

        public void InitData(WithdrawItem item, int[] playerData)
        {
            // Clearing first stops a reused row from stacking click handlers over repeated
            // InitData calls.
            btnReward.onClick.RemoveAllListeners();
            // Missing entries default to 0, so a two-element array leaves playerLevel at 0.
            playerDaysLogin = playerData.Length > 0 ? playerData[0] : 0;
            playerDailyRedPacketCount = playerData.Length > 1 ? playerData[1] : 0;
            playerLevel = playerData.Length > 2 ? playerData[2] : 0;
            isCanWithdraw = false;
            isCheating = false;
            _item = item;
            btnReward.gameObject.SetActive(_item.residue != 0);
            btnReward2.gameObject.SetActive(_item.residue == 0);
            //1新人 1001限时
            walfareBg.gameObject.SetActive(_item.type == 1 || item.type == 1001);
            txtWelfare.text = _item.type == 1 ? "新人专享" : _item.type == 1001 ? "限时福利" : "";
            txtMoney.text = _item.balance + "元";
            // Must come after the flag resets and the _item assignment, since it reads _item and
            // the player values and overwrites both flags.
            InitDescribe();

            if (_item.type == 1001) StartCoroutine(PlayTime());
            else txtTime.text = "";
            btnReward.onClick.AddListener(() =>
            {
                // For type 1 this call happens on every click, before any check.
                if (_item.type == 1) Vendor.OnWithdrawPageEvent(1);
                // When Vendor.IsWXBind is false, PopupWeixin opens. Otherwise isCheating is tested
                // before isCanWithdraw, so a row with both set gets the refusal toast.
                if (Vendor.IsWXBind)
                {
                    if (isCheating)
                    {
                        UI.Toast("未满足相关条件，不予进行提现");
                        return;
                    }

                    if (isCanWithdraw)
                    {
                        OnRewardEvent?.Invoke(_item);
                    }
                    else
                    {
                        if (_item.type == 1)
                        {
                            // Example: FirstWithdraw 10 and TotalRedpacketCount 7 put 3 in the
                            // message.
                            UI.Toast($"再领取{Vendor.FirstWithdraw - Vendor.TotalRedpacketCount}次红包即可提现");
                        }
                        else
                        {
                            UI.Toast("还未满足提现条件,再接再厉!");
                        }
                    }
                }
                else
                {
                    UI.OpenPopup<PopupWeixin>(G.Address.PopupWeixin);
                }
            });
        }

        /// <summary>
        /// 倒计时
        /// </summary>
        private IEnumerator PlayTime()
        {
            // The text is set once before the loop so it shows at once. It is then refreshed every
            // 0.1 seconds while the remaining time is zero or more, and when that time turns
            // negative the row's GameObject is deactivated.
            txtTime.SetTimeText(_item.expireTime - Vendor.ServerTimeStamp, 3);
            while (_item.expireTime - Vendor.ServerTimeStamp >= 0)
            {
                yield return new WaitForSeconds(0.1f);
                txtTime.SetTimeText(_item.expireTime - Vendor.ServerTimeStamp, 3);
            }

            if (_item.expireTime - Vendor.ServerTimeStamp <= 0)
            {
                GameObject.SetActive(false);
            }
        }

        private void InitDescribe()
        {
            // Type 1 compares lifetime red packets with Vendor.FirstWithdraw, and type 1001
            // compares money with the balance; each returns early. Other types test the balance
            // first, then daily packets and login days, then level.
            var totalRedpacketCount = Vendor.TotalRedpacketCount;
            if (_item.type == 1)
            {
                var firstWithdraw = Vendor.FirstWithdraw;
                if (totalRedpacketCount >= firstWithdraw)
                    txtDescribe.text = $"当前可提现<color=red>{_item.balance}</color>元";
                else
                    txtDescribe.text = $"领取<color=red>{Mathf.Clamp(firstWithdraw-totalRedpacketCount, 0, firstWithdraw)}</color>个红包即可提现";
                
                // The text clamps the count, so 12 of 10 shows 10/10. fillAmount is left
                // unclamped, and Image limits it to 0..1.
                txtSlider.text =$"{Mathf.Clamp(totalRedpacketCount, 0, firstWithdraw)}/{firstWithdraw}";
                slider.fillAmount = totalRedpacketCount *1f/ firstWithdraw;
                txtReward.text = totalRedpacketCount >= firstWithdraw ? "可提现" : "提现";
                isCanWithdraw = totalRedpacketCount >= firstWithdraw;
                return;
            }

            if (_item.type == 1001)
            {
                txtDescribe.text = $"<color=red>余额</color> 满足即可提现";
                // Money prints with two decimals, so 3.456 shows as 3.46. The balance string is
                // parsed with the invariant culture, so a dot is the decimal separator on any
                // locale, and a non-numeric balance throws FormatException.
                txtSlider.text =$"{User.UserMoney.ToString("F2")}/{_item.balance}";
                slider.fillAmount = User.UserMoney / float.Parse(_item.balance, CultureInfo.InvariantCulture);
                txtReward.text = User.UserMoney >= float.Parse(_item.balance, CultureInfo.InvariantCulture) ? "可提现" : "提现";
                isCanWithdraw = User.UserMoney >= float.Parse(_item.balance, CultureInfo.InvariantCulture);
                return;
            }

            int withdrawSecondLimit = Vendor.WithdrawSecondLimit;
            // Example: a balance of 5 with money 3.2 shows 3.20/5 and a fill of 0.64.
            if (User.UserMoney < float.Parse(_item.balance, CultureInfo.InvariantCulture))
            {
                txtDescribe.text = $"余额满足<color=red>{_item.balance}</color>元";
                txtSlider.text = $"{User.UserMoney.ToString("F2")}/{_item.balance}";
                slider.fillAmount = User.UserMoney / float.Parse(_item.balance, CultureInfo.InvariantCulture);
                isCanWithdraw = false;
            }
            else if (playerDailyRedPacketCount < withdrawSecondLimit || _item.daysLogin < _item.totalDdays)
            {
                // Reached when money covers the balance but daily packets are below
                // WithdrawSecondLimit or daysLogin is below totalDdays. An item whose balance
                // equals G.InGame.WithdrawalBalance skips the packet and login text and falls to
                // the level checks below.
                if (_item.balance != G.InGame.WithdrawalBalance)
                {
                    txtDescribe.text =
                        $"用户累计登录<color=red>{_item.totalDdays}</color>天<font=\"mht_default\" material=mht_default_outline_white><color=#52B174><b>({_item.daysLogin}/{_item.totalDdays})</b></color></font>\r\n" +
                        "每天满足领取"+withdrawSecondLimit +"个红包";
                    txtSlider.text =
                        $"{Mathf.Clamp(playerDailyRedPacketCount, 0, withdrawSecondLimit)}/{withdrawSecondLimit}";
                    slider.fillAmount = playerDailyRedPacketCount * 1f / withdrawSecondLimit;
                    isCanWithdraw = false;
                }
                else if (playerLevel >= _item.totalLevel)
                {
                    // At or above totalLevel the level target is shown and isCanWithdraw stays
                    // false; the clamp turns level 12 of 10 into Lv10/Lv10. The later branch for
                    // met packets behaves the same way.
                    txtDescribe.text = $"等级达到<color=red>{_item.totalLevel}</color>级";
                    txtSlider.text =
                        $"Lv{Mathf.Clamp(playerLevel, 0, _item.totalLevel)}/Lv{_item.totalLevel}";
                    slider.fillAmount = playerLevel / (float)_item.totalLevel;
                    isCanWithdraw = false;
                }
                else
                {
                    // Below totalLevel the row reads as withdrawable with isCanWithdraw true, but
                    // isCheating is set too, so a click gives the refusal toast rather than
                    // OnRewardEvent. The last else branch does the same.
                    txtDescribe.text = $"当前可提现<color=red>{_item.balance}</color>元";
                    txtSlider.text =
                        $"Lv{Mathf.Clamp(playerLevel, 0, _item.totalLevel)}/Lv{_item.totalLevel}";
                    slider.fillAmount = playerLevel / (float)_item.totalLevel;
                    isCheating = true;
                    isCanWithdraw = true;
                }
            }
            else if (playerLevel >= _item.totalLevel)
            {
                txtDescribe.text = $"等级达到<color=red>{_item.totalLevel}</color>级";
                txtSlider.text =
                    $"Lv{Mathf.Clamp(playerLevel, 0, _item.totalLevel)}/Lv{_item.totalLevel}";
                slider.fillAmount = playerLevel / (float)_item.totalLevel;
                isCanWithdraw = false;
            }
            else
            {
                txtDescribe.text = $"当前可提现<color=red>{_item.balance}</color>元";
                txtSlider.text =
                    $"Lv{Mathf.Clamp(playerLevel, 0, _item.totalLevel)}/Lv{_item.totalLevel}";
                slider.fillAmount = playerLevel / (float)_item.totalLevel;
                isCheating = true;
                isCanWithdraw = true;
            }

            // Reached only by types other than 1 and 1001, since both of those return early.
            txtReward.text = "提现";
        }
    }
}
