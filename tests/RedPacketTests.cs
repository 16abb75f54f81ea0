/*
 * Drives a running game through the TestGame harness to check red packets end to end: the
 * new-player, combo, super, target, lucky, bird, timing and click-bar packets, and the toasts for
 * failed claims. Each test starts a game. It then feeds script commands such as clicks and waits,
 * or calls RedPacketMan and Vendor directly. Results are read from UI text found by hierarchy path
 * and from the live balance on UserMan. ComboPopup must run before any test that claims the combo
 * popup, since it creates the open popup showing 0.36 that those tests depend on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RedPacketTests
    {
        /// <summary>
        /// Popup objects live under this root, so Open and the popup text lookups append a popup
        /// name to it.
        /// </summary>
        private const string P = "UICanvas/Popup/";
        private const string M = "UICanvas/Content/window_game_main/root/";
        /// <summary>
        /// The top and right anchors are built on the main-window prefix, so a change to M moves
        /// every HUD path.
        /// </summary>
        private const string Top = M + "top_anchor/top/";
        private const string Right = M + "right_anchor/right/";

        /// <summary>
        /// Read live on each use, so an assertion sees the balance after the preceding commands;
        /// tests compare it to three decimals.
        /// </summary>
        private static float Balance => UserMan.Instance.UserMoney;

        /// <summary>
        /// A closed popup is gone from the hierarchy, so presence under the popup root is the open
        /// test.
        /// </summary>
        private static bool Open(string popup) => TestGame.Find(P + popup) != null;

        /// <summary>
        /// Label of the toast on screen now; tests read it right after the command that should
        /// raise it.
        /// </summary>
        private static string Toast => TestGame.Text("UICanvas/Toast/popup_toast/root/canvas_group/content/label");

        /// <summary>
        /// Eight merges as OnCombo reports them; the business side pushes a combo packet for them.
        /// </summary>
        private static void Merges()
        {
            for (int i = 0; i < 8; i++)
            {
                // Each call reports one merge to the manager.
                RedPacketMan.Instance.OnComboBall();
            }
        }

        private static void ComboPopup()
        {
            TestGame.StartPastGuides();
            Merges();
            // Half a second lets the combo popup appear before the caller asserts on it.
            TestGame.Run("wait 0.5");
        }

        [Fact]
        public void NewPlayerPacketClaimRollsTheMoneyLabelAndPromptsFollowTheTexts()
        {
            TestGame.Start();
            // Closes the first popup and waits for the new-player packet popup to show its amount.
            TestGame.Run("wait 1", "click btn_close", "wait 3");
            Assert.Equal("0.30元", TestGame.Text(P + "popup_new_money/root/txt_money"));
            Assert.Equal("<size=33>再赚<color=#DB8C4D>0.3</color>元</size>\n可提现<color=#FB7E3D>0.3</color>元", TestGame.Text(Top + "withdrawal/money_prompt/txt_moneyprompt"));
            TestGame.Run("click btn_reward", "wait 0.3");
            Assert.False(Open("popup_new_money"));
            // The balance is credited at once while the money label still rolls toward it. One
            // second later the label settles on 0.30.
            Assert.Equal(0.3f, Balance, 3);
            Assert.NotEqual("0.30元", TestGame.Text(TestGame.Money));
            TestGame.Run("wait 1");
            Assert.Equal("0.30元", TestGame.Text(TestGame.Money));
            // After the first claim the next withdrawal step is 20, and 19.7 remains to earn (20 −
            // 0.3).
            Assert.Equal("<size=33>再赚<color=#DB8C4D>19.7</color>元</size>\n可提现<color=#FB7E3D>20</color>元", TestGame.Text(Top + "withdrawal/money_prompt/txt_moneyprompt"));
            Assert.Null(TestGame.Find(Top + "targetprompt"));
            // The target prompt is absent right after the claim and shows up within a minute.
            TestGame.Run("wait 60");
            Assert.Equal("领取<color=#DB8C4D>2</color>个红包\r\n即可提现<color=#FB7E3D>0.3</color>元", TestGame.Text(Top + "targetprompt/txt_targetprompt"));
        }

        [Fact]
        public void ComboPopupClaimsDoubledAfterVideoOrPlainly()
        {
            ComboPopup();
            Assert.Equal("0.36元", TestGame.Text(P + "popup_combo_money/root/txt_money"));
            // The reward button credits 1.08, three times the shown 0.36, and opens the money
            // popup. That popup closes itself within 1.2 s.
            TestGame.Run("click btn_reward", "wait 0.1");
            Assert.False(Open("popup_combo_money"));
            Assert.Contains("获得翻倍奖励+1.08", TestGame.Text(P + "popup_money/root/txt_rewards"));
            TestGame.Run("wait 1.2");
            Assert.False(Open("popup_money"));
            Assert.Equal(1.08f, Balance, 3);
            // A second combo popup claimed with btn_receive adds only its face value: 1.08 + 0.36
            // = 1.44.
            Merges();
            TestGame.Run("wait 0.5", "click btn_receive", "wait 0.1");
            Assert.False(Open("popup_combo_money") || Open("popup_money"));
            Assert.Equal(1.44f, Balance, 3);
        }

        [Fact]
        public void QueuedPacketsShowOneAtATimeAndAfterAnImmediateClaim()
        {
            TestGame.StartPastGuides();
            // An immediate claim (CD) first: the drain loop it starts must not block later packets.
            TestGame.Run("click item_money", "wait 1.5");
            // Requesting a Lucky config makes a super packet wait in the queue ahead of the combo
            // packet from the merges. Only the super popup shows, with no close button yet.
            Vendor.Instance.GetRedPacketConfig(RedPacketType.Lucky);
            Merges();
            TestGame.Run("wait 1");
            Assert.True(Open("popup_super_money"));
            Assert.False(Open("popup_combo_money"));
            Assert.Null(TestGame.Find(P + "popup_super_money/root/btn_close"));
            // Its close button appears after two seconds; closing it lets the queued combo popup
            // open.
            TestGame.Run("wait 2", "click popup_super_money/root/btn_close", "wait 0.5");
            Assert.True(Open("popup_combo_money"));
        }

        [Fact]
        public void PaidWithdrawalBringsTheSuperPacketWhoseReceiveClaimsIt()
        {
            TestGame.StartPastGuides();
            // Three Crab configs are requested before binding and withdrawing. The empty callbacks
            // ignore results, so the test reads the outcome only from the balance and popups.
            for (int i = 0; i < 3; i++)
            {
                Vendor.Instance.GetRedPacketConfig(RedPacketType.Crab);
            }
            Vendor.Instance.WXBind((ok, msg) => { });
            TestGame.Run("wait 0.2");
            Vendor.Instance.GetWithdraw(1, r => { });
            TestGame.Run("wait 0.5");
            // After the withdrawal the balance is 0.6; receiving the super packet then adds 1.2,
            // giving 1.8.
            Assert.Equal(0.6f, Balance, 3);
            TestGame.Run("click btn_receive", "wait 0.1");
            Assert.False(Open("popup_super_money"));
            Assert.Equal(1.8f, Balance, 3);
        }

        [Fact]
        public void TargetPacketShowsOnlyAfterTwoClaimsAndItsCloseComesAfterTwoSeconds()
        {
            TestGame.StartPastGuides();
            // With no packets claimed yet, a target event opens nothing.
            RedPacketMan.Instance.OnTargetEvent(5);
            TestGame.Run("wait 1");
            Assert.False(Open("popup_target_money"));
            Vendor.Instance.GetRedPacketConfig(RedPacketType.Crab);
            Vendor.Instance.GetRedPacketConfig(RedPacketType.Crab);
            TestGame.Run("wait 0.2");
            // After two Crab claims the same event opens the target popup. Its close button stays
            // hidden for about two seconds.
            RedPacketMan.Instance.OnTargetEvent(5);
            TestGame.Run("wait 0.5");
            Assert.Null(TestGame.Find(P + "popup_target_money/root/btn_close"));
            TestGame.Run("wait 2");
            Assert.NotNull(TestGame.Find(P + "popup_target_money/root/btn_close"));
            TestGame.Run("click btn_receive", "wait 0.1");
            Assert.False(Open("popup_target_money"));
            Assert.Equal(1.4f, Balance, 3);
        }

        [Fact]
        public void BeeOpensLuckyPopupWhoseReceiveClaimsAFloatPacketAndHidesTheBee()
        {
            TestGame.StartPastGuides();
            // Tapping the bee opens the lucky popup; receive credits 0.25, hides the bee, and
            // counts one GetTimingBonus task.
            TestGame.Run("click beeItem1/root/btn_bee", "wait 0.5", "click btn_receive", "wait 0.1");
            Assert.False(Open("popup_lucky_money"));
            Assert.Contains("+0.25", TestGame.Text(P + "popup_money/root/txt_rewards"));
            Assert.Equal(0.25f, Balance, 3);
            Assert.Null(TestGame.Find(M + "beeItem1/root"));
            TaskListData tasks = null;
            Vendor.Instance.GetTaskConfig(t => tasks = t);
            // Single throws unless exactly one task carries that tag, so a duplicated tag also
            // fails the test.
            Assert.Equal(1, tasks.taskList.Single(t => t.taskTag == (int)ActionType.GetTimingBonus).alreadyNum);
            TestGame.Run("wait 5");
            Assert.NotNull(TestGame.Find(M + "beeItem1/root"));
        }

        [Fact]
        public void BirdFliesAfterItsCooldownAndTappingItClaimsACrabPacket()
        {
            TestGame.StartPastGuides();
            // The bird is absent at start and flies within 20 s. A tap claims 0.3 and hides it,
            // and it returns within another 21 s.
            Assert.Null(TestGame.Find(M + "fx_bird/bird"));
            TestGame.Run("wait 20");
            Assert.NotNull(TestGame.Find(M + "fx_bird/bird"));
            TestGame.Run("click btn_bird", "wait 0.1");
            Assert.Null(TestGame.Find(M + "fx_bird/bird"));
            Assert.Equal(0.3f, Balance, 3);
            TestGame.Run("wait 21");
            Assert.NotNull(TestGame.Find(M + "fx_bird/bird"));
        }

        [Fact]
        public void TimingPacketCountsDownFiveMinutesAndIgnoresTapsMeanwhile()
        {
            TestGame.StartPastGuides();
            // The first tap claims and starts a 05:00 countdown. A tap during the countdown adds
            // nothing, so the balance stays at the first claim's 0.5.
            TestGame.Run("click item_money", "wait 0.1");
            Assert.Equal("05:00", TestGame.Text(Right + "item_timing_money/item_money/icon_time_bg/txt_time"));
            Assert.True(Open("popup_money"));
            TestGame.Run("wait 2", "click item_money", "wait 1");
            Assert.Equal(0.5f, Balance, 3);
            Assert.Equal("04:57", TestGame.Text(Right + "item_timing_money/item_money/icon_time_bg/txt_time"));
            // 0.1 + 2 + 1 + 297 s is just over five minutes, so the timer is gone and the button
            // background is back.
            TestGame.Run("wait 297");
            Assert.NotNull(TestGame.Find(Right + "item_timing_money/item_money/btn_bg"));
            Assert.Null(TestGame.Find(Right + "item_timing_money/item_money/icon_time_bg"));
        }

        [Fact]
        public void ClickBarClaimsAtTheTenthTapAndEmptiesASecondLater()
        {
            TestGame.StartPastGuides();
            var slider = TestGame.Find<Image>(Right + "item_get_money/slider");
            // Each tap fills a tenth of the bar; nine taps reach 0.9 with nothing paid.
            TestGame.Run(Enumerable.Repeat("click item_get_money", 9).ToArray());
            Assert.Equal(0.9f, slider.fillAmount, 3);
            Assert.Equal(0f, Balance);
            // The tenth tap fills the bar and pays 0.1; the eleventh pays nothing more. One second
            // later the bar empties.
            TestGame.Run("click item_get_money", "click item_get_money");
            Assert.Equal(0.1f, Balance, 3);
            Assert.Equal(1f, slider.fillAmount);
            TestGame.Run("wait 1");
            Assert.Equal(0f, slider.fillAmount);
        }

        [Fact]
        public void AFailedClaimToastsItsMessageAndClosesThePopup()
        {
            ComboPopup();
            // Gets the open combo popup's handle to read its config id. The test then claims that
            // packet straight through Vendor, which pays the 0.36.
            var popup = UIMan.Instance.OpenPopup<PopupComboMoney>(G.Address.PopupComboMoney, true);
            Vendor.Instance.GetRedPacketReward(popup.Data.Config.configId);
            // The popup's own receive then fails: it toasts the invalid-packet message, closes,
            // and leaves the balance at 0.36.
            TestGame.Run("wait 0.1", "click btn_receive", "wait 0.1");
            Assert.Equal("红包已失效", Toast);
            Assert.False(Open("popup_combo_money"));
            Assert.Equal(0.36f, Balance, 3);
        }

        [Fact]
        public void OfflineClaimsToastAndLeaveNoPopupWaiting()
        {
            ComboPopup();
            try
            {
                // While offline, the combo and lucky popups toast a network error and close rather
                // than stay open waiting.
                TestGame.Run("offline on", "click btn_reward", "wait 0.1");
                Assert.Equal("当前网络异常，领取奖励失败", Toast);
                Assert.False(Open("popup_combo_money"));
                // The two-second waits let the previous toast close, so the label read next
                // belongs to the new one.
                TestGame.Run("wait 2", "click beeItem1/root/btn_bee", "wait 0.5", "click btn_receive", "wait 0.1");
                Assert.Equal("当前网络异常，领取奖励失败", Toast);
                Assert.False(Open("popup_lucky_money"));
                // A claim that the game sends without a check of its own fails at the business side.
                TestGame.Run("wait 2", "click item_timing_money", "wait 0.1");
                // This claim's message differs from the popups' own, and nothing is credited.
                Assert.Equal("网络连接失败，请检查网络后重试", Toast);
                Assert.Equal(0f, Balance);
            }
            finally
            {
                // Resets in finally so an assertion that throws can't leave later tests running
                // offline.
                Application.Offline = false;
            }
        }
    }
}
