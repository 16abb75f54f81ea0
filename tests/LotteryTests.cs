/*
 * Drives the lucky-draw wheel and the final-reward lottery through their UI paths and checks
 * prizes against settings.json, the balance label and toast texts. The wheel tests find the won
 * slot as the icon that ends highest; the final-reward tests earn chances by reporting watermelons
 * to Vendor, then follow the lottery pointer frame by frame to the cell it stops on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LotteryTests
    {
        /// <summary>
        /// Path prefixes of the four popups; child paths are appended to them.
        /// </summary>
        private const string Wheel = "UICanvas/Popup/popup_luckydraw/root/";
        private const string Final = "UICanvas/Popup/popup_finalreward/root/";
        private const string Lottery = "UICanvas/Popup/popup_finalreward_lottery/root/";
        private const string Award = "UICanvas/Popup/popup_finalreward_award/root/";

        private static string Toast => TestGame.Text("UICanvas/Toast/popup_toast/root/canvas_group/content/label");
        private static string Balance => TestGame.Text(TestGame.Money);
        /// <summary>
        /// Strips the trailing 元 and parses with the invariant culture, so "1.50元" reads as 1.50
        /// under any locale.
        /// </summary>
        private static decimal Money(string text) => decimal.Parse(text.TrimEnd('元'), CultureInfo.InvariantCulture);
        /// <summary>
        /// Re-read from the test output folder on every use, so prizes are compared with the values
        /// in that file.
        /// </summary>
        private static JsonNode Settings => JsonNode.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "settings.json")));

        private static Vector3 Icon(int slot)
        {
            // World position of wheel icon 1 to 6.
            return TestGame.Find(Wheel + $"wheel/item_{slot}/icon").transform.position;
        }

        [Fact]
        public void SpinTurnsTheServersSlotUpPaysItsPrizeAndLowersTheCount()
        {
            TestGame.StartPastGuides();
            TestGame.Run("click item_lucky_draw", "wait 1");
            var centre = TestGame.Find(Wheel + "wheel").transform.position;
            Assert.Equal("8", TestGame.Text(Wheel + "label_num"));
            // All six icons sit more than 200 units from the wheel centre, placed around it.
            Assert.Equal(6, Enumerable.Range(1, 6).Select(i => Vector3.Distance(Icon(i), centre)).Count(d => d > 200));
            Assert.True(Icon(1).y > centre.y && Icon(2).x > centre.x && Icon(4).y < centre.y && Icon(6).x < centre.x);

            Assert.False(Vendor.Instance.HasNewTask());
            TestGame.Run("click " + Wheel + "btn_start", "wait 2.5");
            // The icon with the highest y after the spin is the won slot; slots are numbered from
            // 1 while the settings array starts at 0. Starting from a zero balance, the balance
            // must then equal that value with two decimals.
            int top = Enumerable.Range(1, 6).OrderBy(i => -Icon(i).y).First();
            var value = decimal.Parse((string)Settings["wheel"]["slots"][top - 1]["value"], CultureInfo.InvariantCulture);
            Assert.Equal($"+{value}元", TestGame.Text("UICanvas/Popup/popup_reward_props/root/txt_num"));
            Assert.Equal($"{value:F2}元", Balance);
            // One spin takes the count from 8 to 7 and gives Vendor a new task it did not have
            // before.
            Assert.Equal("7", TestGame.Text(Wheel + "label_num"));
            Assert.True(Vendor.Instance.HasNewTask());
        }

        [Fact]
        public void TapsInTheCooldownOfflineOrWithNoSpinsLeftOnlyToast()
        {
            TestGame.StartPastGuides();
            TestGame.Run("click item_lucky_draw", "wait 1", "click " + Wheel + "btn_start", "wait 2.5", "click btn_reward", "wait 0.5",
                "click " + Wheel + "btn_start", "wait 0.2");
            Assert.Equal("抽奖冷却中...", Toast);
            Assert.Null(TestGame.Find("popup_reward_props"));

            TestGame.Run("wait 3", "offline on", "click " + Wheel + "btn_start", "wait 0.2");
            Assert.Equal("当前网络异常，无法抽奖。", Toast);
            TestGame.Run("offline off", "wait 3");
            // The offline tap used no spin: one spin plus these seven use up all eight, so the
            // count reaches 0.
            for (int i = 0; i < 7; i++)
            {
                TestGame.Run("click " + Wheel + "btn_start", "wait 2.5", "click btn_reward", "wait 3");
            }
            string paid = Balance;
            Assert.Equal("0", TestGame.Text(Wheel + "label_num"));
            TestGame.Run("click " + Wheel + "btn_start", "wait 0.2");
            Assert.Equal("当日次数已不足，请明日再来", Toast);
            TestGame.Run("wait 3");
            Assert.Null(TestGame.Find("popup_reward_props"));
            // The tap with no spins left only toasts; the balance stays what the last paid spin
            // left.
            Assert.Equal(paid, Balance);
        }

        [Fact]
        public void FinalRewardListsAChanceRowWithItsCountdownTheProgressAndTheRules()
        {
            TestGame.StartPastGuides();
            Vendor.Instance.ReportWatermelon();
            TestGame.Run("click btn_finalreward", "wait 1");
            // One reported watermelon gives a single chance row whose countdown begins at 00:29.
            Assert.StartsWith("00:29:", TestGame.Text(Final + "scrollView/content/item_lottery_0/txt_countdown"));
            Assert.Null(TestGame.Find(Final + "scrollView/content/item_lottery_1"));
            Assert.Equal("1/3", TestGame.Text(Final + "finalreword_item_cashout/progress_cashout_label"));
            Assert.Equal("2", TestGame.Text(Final + "finalreword_item_cashout/txt_number"));

            TestGame.Run("click " + Final + "btn_rules", "wait 1");
            Assert.StartsWith("<size=55><#EE824D>提现失败原因包括", TestGame.Text("UICanvas/Popup/popup_rules/root/label_info"));
        }

        /// <summary>
        /// Each draw: the pointer's last cell must show the result's kind (a cash image or a hidden
        /// "???" quota), and the award's branch and button must follow that kind.
        /// </summary>
        [Fact]
        public void EachDrawStopsOnACellOfTheResultsKindAndOpensItsAward()
        {
            TestGame.StartPastGuides();
            // 3 × 7 watermelons give enough chances for up to eight draws; the loop stops as soon
            // as both kinds have been seen.
            for (int i = 0; i < 3 * 7; i++)
            {
                Vendor.Instance.ReportWatermelon();
            }
            var kinds = new HashSet<bool>();
            for (int draw = 0; draw < 8 && kinds.Count < 2; draw++)
            {
                TestGame.Run("click btn_finalreward", "wait 1", "click item_lottery_0/btn_lottery", "wait 1");
                // Cells are keyed by local position so the pointer's last position finds its cell;
                // image cells map to "cash", others to their text. ToDictionary throws on
                // duplicate positions, so the 8 cells must be distinct.
                var cells = TestGame.Find(Lottery + "grid").transform.Cast<Transform>().ToDictionary(c => c.localPosition,
                    c => c.Find("image").gameObject.activeSelf ? "cash" : c.Find("txt_money").GetComponent<TMP_Text>().text);
                Assert.Equal(8, cells.Count);
                decimal before = Money(Balance);
                TestGame.Run("click " + Lottery + "btn_lottery");
                Vector3 last = default;
                // Samples the pointer every 0.02 s until the award panel appears, for at most 900
                // samples; last is where it was on the sample before the panel showed.
                for (int f = 0; f < 900 && TestGame.Find(Award + "panel") == null; f++)
                {
                    last = TestGame.Find(Lottery + "pointer").transform.localPosition;
                    TestGame.Run("wait 0.02");
                }
                bool cash = TestGame.Find(Award + "cash") != null;
                Assert.Equal(cash ? "cash" : "???元", cells[last]);
                // Exactly one of the two award branches, cash or cashout, is present.
                Assert.NotEqual(cash, TestGame.Find(Award + "cashout") != null);
                decimal won = Money(TestGame.Text(Award + "lable_cash_number"));
                // A cash prize is credited at once; a quota prize leaves the balance unchanged.
                Assert.Equal(before + (cash ? won : 0), Money(Balance));
                kinds.Add(cash);

                TestGame.Run("click " + Award + (cash ? "cash/btn_cash" : "cashout/btn_cashout"), "wait 1");
                Assert.Null(TestGame.Find(Award + "panel"));
                Assert.Equal(!cash, TestGame.Find("popup_withdrawal") != null);
                // Only the quota branch opens the withdrawal popup and needs closing; "wait 0"
                // stands in for that click on the cash branch.
                TestGame.Run(cash ? "wait 0" : "click popup_withdrawal/root/btn_close", "wait 1", "click " + Final + "btn_close", "wait 1");
            }
            Assert.Equal(2, kinds.Count);
        }
    }
}
