/*
 * Checks the daily sign-in popup: its seven configured days with their backgrounds, icons and
 * colours, claiming today's reward, and refusal of a second claim on the same day after a restart.
 * OpenSignIn starts a new player past the guides and opens the popup. Days returns the day items
 * in child order. Bg, DayColor and Signed read one item's background sprite, day-label colour and
 * signed marks. Colours are compared exactly against the item layout's values.
 */
using System.Linq;
using LanvaTec.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SignInTests
    {
        private const string Popup = "UICanvas/Popup/popup_sign_in/root/";

        /// <summary>
        /// A new player past the first-start guides, with the sign-in popup open.
        /// </summary>
        private static void OpenSignIn()
        {
            TestGame.StartPastGuides();
            TestGame.Run("click item_sign_in", "wait 1");
        }

        private static Transform[] Days()
        {
            // Children come in sibling order, so index 0 is day one.
            return TestGame.Find(Popup + "content").transform.Cast<Transform>().ToArray();
        }

        private static string Bg(Transform day)
        {
            return day.Find("icon_bg").GetComponent<Image>().sprite.name;
        }

        private static Color DayColor(Transform day)
        {
            return day.Find("txt_day").GetComponent<TextMeshProUGUI>().color;
        }

        // The item layout's colours (signinItem.prefab.json).
        private static readonly Color Today = new Color(1, 0.45f, 0.1f, 1), Green = new Color(0.25f, 0.6f, 0.3f, 1), Purple = new Color(0.5f, 0.3f, 0.7f, 1);

        private static bool Signed(Transform day)
        {
            // A day counts as signed only when both its confirm mark and its mask are active.
            return day.Find("confirm").gameObject.activeSelf && day.Find("mask").gameObject.activeSelf;
        }

        [Fact]
        public void OpeningListsTheConfiguredDaysAndMarksOnlyTheFirstUnsigned()
        {
            OpenSignIn();
            Assert.Equal("再签到<color=yellow>7天</color>，可获得<color=yellow>现金奖励</color>", TestGame.Text(Popup + "txt_title"));
            var days = Days();
            Assert.Equal(Enumerable.Range(1, 7).Select(d => $"第{d}天"), days.Select(d => d.Find("txt_day").GetComponent<TextMeshProUGUI>().text));
            // Unsigned today is yellow; the next days show green, purple, green.
            Assert.Equal(new[] { "yellow", "green", "purple", "green" }, days.Take(4).Select(Bg));
            Assert.Equal(new[] { "hongbao", "libao" }, days.Take(2).Select(d => d.Find("icon").GetComponent<Image>().sprite.name));
            Assert.Equal(Today, DayColor(days[0]));
            Assert.Equal(Green, DayColor(days[1]));
            Assert.Equal(Purple, DayColor(days[2]));
            // On a first open no day carries both signed marks.
            Assert.DoesNotContain(days, Signed);
            Assert.NotNull(TestGame.Find(Popup + "btn_receive"));
            Assert.Null(TestGame.Find(Popup + "btn_finish"));
        }

        [Fact]
        public void ReceivingSignsTodayPaysTheAmountAndSwapsTheButtons()
        {
            OpenSignIn();
            // Receiving marks day one signed and recolours it purple. No yellow day remains, and
            // 0.3 is paid and shown as 0.30.
            TestGame.Run("click btn_receive", "wait 1");
            var days = Days();
            Assert.True(Signed(days[0]));
            Assert.Equal("purple", Bg(days[0]));
            Assert.Equal(Purple, DayColor(days[0]));
            Assert.DoesNotContain("yellow", days.Select(Bg));
            Assert.False(Signed(days[1]));
            Assert.Equal("+0.3元", TestGame.Text("UICanvas/Popup/popup_reward_props/root/txt_num"));
            Assert.Equal("0.30元", TestGame.Text(TestGame.Money));
            Assert.Null(TestGame.Find(Popup + "btn_receive"));

            // After the reward popup closes, the finish button replaces receive and toasts that
            // signing is possible tomorrow.
            TestGame.Run("click UICanvas/Popup/popup_reward_props/root/btn_close", "wait 1", "click " + Popup + "btn_finish", "wait 0.3");
            Assert.Equal("明日可签到", TestGame.Text("UICanvas/Toast/popup_toast/root/canvas_group/content/label"));
        }

        [Fact]
        public void ReopeningTheSameDayAfterARestartShowsFinishAndASecondSignInIsRefused()
        {
            // The folder is kept so the restart reloads this player's state.
            var folder = TestGame.StartPastGuides();
            TestGame.Run("click item_sign_in", "wait 1", "click btn_receive", "wait 1", "click UICanvas/Popup/popup_reward_props/root/btn_close", "wait 1");
            // The business side keeps the day signed across a restart on the same folder.
            TestGame.Restart(folder);
            TestGame.Run("wait 4", "click item_sign_in", "wait 1");
            Assert.Null(TestGame.Find(Popup + "btn_receive"));
            Assert.NotNull(TestGame.Find(Popup + "btn_finish"));
            // One day signed leaves six in the title.
            Assert.Contains("6天", TestGame.Text(Popup + "txt_title"));
            Assert.True(Signed(Days()[0]));
            Assert.DoesNotContain("yellow", Days().Select(Bg));

            SignInRewardData answer = null;
            // Calling StartSignIn directly on an already signed day reports failure, signs no
            // further day, pays nothing and opens no reward popup.
            Vendor.Instance.StartSignIn(data => answer = data);
            TestGame.Run("wait 0.5");
            Assert.False(answer.Success);
            Assert.False(Days()[1].Find("confirm").gameObject.activeSelf);
            Assert.Equal("0.30元", TestGame.Text(TestGame.Money));
            Assert.Null(TestGame.Find("popup_reward_props"));
        }
    }
}
