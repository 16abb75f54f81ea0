/*
 * Opens the withdrawal popup for a new player after a chosen number of red packets, with or
 * without binding, and checks the tier list, the binding popup's agreement tick, a paid tier and
 * its record, refusals of tiers not yet met, the record popup's states and sum, and the two detail
 * popups. Rows are addressed by child index and pressed by touch, and toasts are read from the
 * newest child of the toast layer. One test runs part of its work under a comma-decimal culture
 * and restores the previous culture afterwards.
 */
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WithdrawalTests
    {
        /// <summary>
        /// Path prefix for lookups inside the open withdrawal popup.
        /// </summary>
        private const string Popup = "UICanvas/Popup/popup_withdrawal/root/";

        /// <summary>
        /// A new player past the guides who took the new-player packet (when packets > 0) and
        /// packets - 1 more from the lucky option, with the withdrawal popup open.
        /// </summary>
        private static void OpenWithdrawal(int packets, bool bind)
        {
            TestGame.Start();
            // The new-player popup's reward button takes the first packet; with packets at 0 the
            // popup is closed instead, so the count stays at zero.
            TestGame.Run("wait 1", "click btn_close", "wait 3",
                "click UICanvas/Popup/popup_new_money/root/" + (packets > 0 ? "btn_reward" : "btn_close"), "wait 2");
            // Starts at 1 because the new-player popup already gave the first packet: packets = 3
            // runs the loop twice, while 0 or 1 skips it.
            for (int i = 1; i < packets; i++)
            {
                TestGame.Run("option 幸运红包", "wait 1", "click btn_receive", "wait 3");
            }
            TestGame.Run("click btn_withdrawal", "wait 1");
            if (bind)
            {
                // Row 1 is the new-player tier; pressed while unbound it opens the binding popup,
                // where the agreement is ticked before logging in.
                Tap(Row(1));
                TestGame.Run("click btn_agree", "click btn_login", "wait 0.5");
            }
        }

        private static Transform Row(int index)
        {
            // GetChild counts inactive children too, unlike the active-only filter in the task
            // tests; row 0 is the lucky offer and row 1 the new-player tier.
            return TestGame.Find(Popup + "scrollView/content").transform.GetChild(index);
        }

        private static string RowText(int index, string name)
        {
            return Row(index).Find(name).GetComponent<TMP_Text>().text;
        }

        /// <summary>
        /// Presses the row's button through the host's touch command (all rows share one name).
        /// </summary>
        private static void Tap(Transform row)
        {
            var p = row.Find("btn_reward").position;
            // FormattableString.Invariant writes the coordinates with a dot, whatever the current
            // culture is.
            TestGame.Run(System.FormattableString.Invariant($"touch {p.x} {p.y}"), "release", "wait 0.3");
        }

        private static string LastToast()
        {
            var layer = TestGame.Find("UICanvas/Toast").transform;
            // Takes the last child of the toast layer as the newest toast.
            return layer.GetChild(layer.childCount - 1).Find("root/canvas_group/content/label").GetComponent<TMP_Text>().text;
        }

        [Fact]
        public void ListShowsTheLuckyOfferCountingDownThenTheConfiguredTiers()
        {
            OpenWithdrawal(0, false);
            Assert.Equal("0.00元", TestGame.Text(Popup + "txt_number"));
            // Row 0 is the lucky offer, row 1 the new-player tier, and rows 2 and 3 the configured
            // tiers.
            Assert.Equal(new[] { "1.5元", "0.3元", "20元", "100元" }, Enumerable.Range(0, 4).Select(i => RowText(i, "txt_money")));
            Assert.Equal("限时福利", RowText(0, "walfare_bg/txt_welfare"));
            Assert.Equal("新人专享", RowText(1, "walfare_bg/txt_welfare"));
            Assert.False(Row(2).Find("walfare_bg").gameObject.activeSelf);
            // The countdown starts just under one hour, so any seconds value passes once a moment
            // has gone by.
            Assert.Matches(@"^00:59:[0-5]\d$", RowText(0, "txt_time"));
            // The new-player row has no countdown, so its time label is empty.
            Assert.Equal("", RowText(1, "txt_time"));
            Assert.Equal("领取<color=red>3</color>个红包即可提现", RowText(1, "txt_describe"));
            // The new-player packet was declined, so progress stands at 0 of the 3 packets needed.
            Assert.Equal("0/3", RowText(1, "txt_slider"));
            // Later tiers state a balance condition instead of a packet count.
            Assert.Equal("余额满足<color=red>20</color>元", RowText(2, "txt_describe"));
        }

        [Fact]
        public void UnboundRowOpensTheBindingWhichNeedsTheAgreementTick()
        {
            OpenWithdrawal(0, false);
            Tap(Row(1));
            var icon = TestGame.Find("UICanvas/Popup/popup_weixin/root/btn_agree").transform.Find("agree_icon").gameObject;
            // The agreement tick starts off, and a login without it is refused with a toast and
            // leaves the account unbound.
            Assert.False(icon.activeSelf);
            TestGame.Run("click btn_login", "wait 0.3");
            Assert.Equal("请同意协议后再次登录", LastToast());
            Assert.False(Vendor.Instance.IsWXBind);

            TestGame.Run("click btn_agree");
            Assert.True(icon.activeSelf);
            TestGame.Run("click btn_login", "wait 0.5");
            Assert.Equal("绑定成功", LastToast());
            Assert.True(Vendor.Instance.IsWXBind);
            // A successful bind closes the binding popup.
            Assert.Null(TestGame.Find("popup_weixin"));
        }

        [Fact]
        public void CoveredTierIsPaidTheListRebuiltAndTheRecordListed()
        {
            OpenWithdrawal(3, true);
            // With three packets taken and the account bound, the row states the amount that can
            // be withdrawn now, and its button changes text.
            Assert.Equal("当前可提现<color=red>0.3</color>元", RowText(1, "txt_describe"));
            Assert.Equal("可提现", RowText(1, "btn_reward/txt_reward"));
            Tap(Row(1));
            Assert.NotNull(TestGame.Find("popup_money_success"));
            Assert.Equal("您已成功提现!", LastToast());
            // A paid row swaps btn_reward for btn_reward2.
            Assert.False(Row(1).Find("btn_reward").gameObject.activeSelf);
            Assert.True(Row(1).Find("btn_reward2").gameObject.activeSelf);
            // The rebuilt list shows row 2's progress as 0.50 of its 20 target.
            Assert.Equal("0.50/20", RowText(2, "txt_slider"));
            // The success popup closes by itself within two seconds.
            TestGame.Run("wait 2");
            Assert.Null(TestGame.Find("popup_money_success"));

            TestGame.Run("click btn_record", "wait 0.5");
            const string Record = "UICanvas/Popup/popup_withdrawal_record/root/";
            var rows = TestGame.Find(Record + "scrollView/content").transform;
            // The single payout gives exactly one record row.
            Assert.Equal(1, rows.childCount);
            var row = rows.GetChild(0);
            // A record's date and time go to two labels: the day in txt_month and the clock time
            // in txt_score.
            Assert.Matches(@"^\d{4}-\d\d-\d\d$", row.Find("txt_month").GetComponent<TMP_Text>().text);
            Assert.Matches(@"^\d\d:\d\d:\d\d$", row.Find("txt_score").GetComponent<TMP_Text>().text);
            Assert.Equal("0.3元", row.Find("txt_money").GetComponent<TMP_Text>().text);
            Assert.Equal("成功提现", row.Find("txt_success").GetComponent<TMP_Text>().text);
            // The header total shows the paid amount with two decimals.
            Assert.Equal("<color=yellow>0.30元</color>", TestGame.Text(Record + "txt_money"));
        }

        [Fact]
        public void RowsNotYetAllowedAreRefusedWithTheirOwnToast()
        {
            // With one packet taken and the account bound, row 0 is refused with the general
            // toast, and row 1's toast counts the packets still missing: 3 - 1 = 2.
            OpenWithdrawal(1, true);
            Tap(Row(0));
            Assert.Equal("还未满足提现条件,再接再厉!", LastToast());
            Tap(Row(1));
            Assert.Equal("再领取2次红包即可提现", LastToast());
            Assert.Null(TestGame.Find("popup_money_success"));
            // Neither refused press leaves a withdrawal behind.
            Assert.False(Vendor.Instance.HasWithdraw());
        }

        [Fact]
        public void RecordsShowEachStateAndSumOnlyThePaidOnes()
        {
            // The culture is saved here and restored in finally, so the rest of this test and
            // later tests run under the original culture.
            var culture = CultureInfo.CurrentCulture;
            // A device whose decimal separator is a comma still reads the dot amounts.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                OpenWithdrawal(0, false);
                // The record popup is opened directly and filled by passing a withdraw_record
                // message to Vendor.OnGetSDKData, with no real request.
                UIMan.Instance.OpenPopup<PopupWithdrawalRecord>(G.Address.PopupWithdrawalRecord);
                Vendor.Instance.OnGetSDKData("{\"action\":\"withdraw_record\",\"jsonData\":{\"code\":\"0\",\"data\":[" +
                    "{\"amount\":\"0.3\",\"date\":\"2026-01-02 03:04:05\",\"status\":1},{\"amount\":\"1\",\"date\":\"2026-01-04 00:00:00\",\"status\":1}]}}");
                // The expected text is formatted under de-DE, so 0.3 + 1 must read as 1,30 while
                // the amounts still arrive with dots.
                Assert.Equal($"<color=yellow>{1.3f:F}元</color>", TestGame.Text("UICanvas/Popup/popup_withdrawal_record/root/txt_money"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // A second pass under the original culture feeds four records with statuses 1, 2, 0
            // and 1.
            OpenWithdrawal(0, false);
            UIMan.Instance.OpenPopup<PopupWithdrawalRecord>(G.Address.PopupWithdrawalRecord);
            Vendor.Instance.OnGetSDKData("{\"action\":\"withdraw_record\",\"jsonData\":{\"code\":\"0\",\"data\":[" +
                "{\"amount\":\"0.3\",\"date\":\"2026-01-02 03:04:05\",\"status\":1},{\"amount\":\"5\",\"date\":\"2026-01-03 00:00:00\",\"status\":2}," +
                "{\"amount\":\"1\",\"date\":\"2026-01-04 00:00:00\",\"status\":0},{\"amount\":\"1\",\"date\":\"2026-01-05 00:00:00\",\"status\":1}]}}");
            const string Record = "UICanvas/Popup/popup_withdrawal_record/root/";
            var rows = TestGame.Find(Record + "scrollView/content").transform.Cast<Transform>().ToArray();
            // Rows keep the order of the message; status 1 shows as paid, 2 as failed and 0 as
            // under review.
            Assert.Equal(new[] { "成功提现", "提现失败", "审核中", "成功提现" }, rows.Select(r => r.Find("txt_success").GetComponent<TMP_Text>().text));
            // The first record's date-time string is split at the space into the day and the clock
            // time.
            Assert.Equal("2026-01-02", rows[0].Find("txt_month").GetComponent<TMP_Text>().text);
            Assert.Equal("03:04:05", rows[0].Find("txt_score").GetComponent<TMP_Text>().text);
            // Only status 1 records count toward the sum: 0.3 + 1 = 1.30, while the 5 with status
            // 2 and the 1 with status 0 are left out.
            Assert.Equal("<color=yellow>1.30元</color>", TestGame.Text(Record + "txt_money"));
        }

        [Fact]
        public void DetailsOpenTheRulesOrTheInstructionsFromTheConfig()
        {
            OpenWithdrawal(0, false);
            const string Rules = "UICanvas/Popup/popup_rules/root/";
            // Both detail buttons open the same rules popup, and only the title differs: rules for
            // the first button, instructions for the second.
            TestGame.Run("click btn_details01", "wait 0.5");
            Assert.NotNull(TestGame.Find(Rules + "title_rules"));
            Assert.Null(TestGame.Find(Rules + "title_instructions"));
            Assert.StartsWith("<size=55><#EE824D>提现失败原因包括：</color></size>\r\n1.游戏未绑定微信", TestGame.Text(Rules + "label_info"));

            TestGame.Run("click btn_ok", "wait 0.5", "click btn_details02", "wait 0.5");
            Assert.Null(TestGame.Find(Rules + "title_rules"));
            Assert.NotNull(TestGame.Find(Rules + "title_instructions"));
            // The instruction text comes from the config, one numbered line each ending in a
            // newline.
            Assert.Equal("1.提现需先绑定微信账号。\n2.每档提现需满足该档的条件。\n3.提现申请提交后1～3个工作日到账。\n", TestGame.Text(Rules + "label_info"));
            TestGame.Run("click popup_rules/root/btn_close", "wait 0.5");
            Assert.Null(TestGame.Find("popup_rules"));

            // Before the config has come, the instructions open empty.
            TestGame.Run("click popup_withdrawal/root/btn_close", "wait 1", "offline on", "click btn_withdrawal", "wait 1", "click btn_details02", "wait 0.5");
            // Offline, the instructions popup still opens with its title but with an empty label.
            Assert.NotNull(TestGame.Find(Rules + "title_instructions"));
            Assert.Equal("", TestGame.Text(Rules + "label_info"));
        }
    }
}
