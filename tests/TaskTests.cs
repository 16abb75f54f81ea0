/*
 * Drives the task popup through host commands and checks what it shows: the daily list with its
 * icons, descriptions and progress, the achievement tab with its larger all-time targets, claiming
 * a reward after a lucky-wheel draw, and what a button below its target does. Items are read from
 * the popup's scroll content and pressed by screen position. One test calls the private
 * SortTaskList by reflection on a bare PopupTask, with no scene behind it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TaskTests
    {
        /// <summary>
        /// Path prefix under the popup root; GameObject.Find returns only active objects, so a
        /// lookup through it also requires the popup to be open.
        /// </summary>
        private const string Popup = "UICanvas/Popup/popup_task/root/";

        private static void OpenTasks()
        {
            TestGame.StartPastGuides();
            TestGame.Run("click btn_task", "wait 1");
        }

        private static Transform[] Items()
        {
            // Only active children count, so hidden entries under the content never shift the
            // indices and counts the tests use.
            return TestGame.Find(Popup + "scrollView/content").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        }

        private static string Text(Transform item, string name)
        {
            return item.Find(name).GetComponent<TMPro.TMP_Text>().text;
        }

        private static string Icon(Transform item)
        {
            return item.Find("icon").GetComponent<Image>().sprite.name;
        }

        /// <summary>
        /// Every item button is named btn_task, the same name the main window's task button is
        /// clicked by, so the press is sent as a touch at the button's position.
        /// </summary>
        private static void Tap(Transform item)
        {
            var p = item.Find("btn_task").position;
            TestGame.Run($"touch {p.x} {p.y}", "release", "wait 1");
        }

        [Fact]
        public void OpeningListsTheTasksAndTheAchievementTabSwapsInTheirAllTimeTargets()
        {
            OpenTasks();
            var items = Items();
            // The icon's sprite name is the per-type marker checked here, in list order.
            Assert.Equal(new[] { "MergeBall", "UseLottery", "GetTimingBonus", "UseItem", "WatchRV" }, items.Select(Icon));
            Assert.Equal("合成<color=red>20</color>个2048", Text(items[0], "txt_describe"));
            Assert.Equal(new[] { "0/20", "0/1", "0/2", "0/1", "0/3" }, items.Select(i => Text(i, "txt_slider")));
            Assert.All(items, i => Assert.Equal("前往", Text(i, "btn_task/txt_task")));
            Assert.Equal("0.00/300", TestGame.Text(Popup + "task_weixin_item/txt_slider"));
            // While the task tab is selected, the task tab shows taks_2 and the achievement tab
            // shows achievement_1; switching tabs swaps both images.
            Assert.True(TestGame.Find(Popup + "btn_task/taks_2").activeSelf && TestGame.Find(Popup + "btn_achievement/achievement_1").activeSelf);

            TestGame.Run("click btn_achievement", "wait 0.5");
            items = Items();
            Assert.Equal(5, items.Length);
            Assert.Equal("累计合成<color=red>200</color>个2048", Text(items[0], "txt_describe"));
            Assert.Equal(new[] { "0/200", "0/10", "0/10", "0/5", "0/20" }, items.Select(i => Text(i, "txt_slider")));
            Assert.True(TestGame.Find(Popup + "btn_task/taks_1").activeSelf && TestGame.Find(Popup + "btn_achievement/achievement_2").activeSelf);
            // GameObject.Find skips inactive objects, so null here means taks_2 was hidden by the
            // switch.
            Assert.Null(TestGame.Find(Popup + "btn_task/taks_2"));
        }

        [Fact]
        public void AWheelDrawReachesTheTaskAndAchievementAndTheClaimPaysAndMarksIt()
        {
            TestGame.StartPastGuides();
            // Spins the lucky wheel once, waits out the spin and closes both popups, so exactly
            // one draw has been counted.
            TestGame.Run("click item_lucky_draw", "wait 1", "click btn_start", "wait 8",
                "click popup_reward_props/root/btn_close", "wait 1", "click popup_luckydraw/root/btn_close", "wait 1");
            // The balance is read after the draw, so the later difference is the claim's 0.2
            // alone.
            float before = UserMan.Instance.UserMoney;
            TestGame.Run("click btn_task", "wait 1");
            var first = Items()[0];
            Assert.Equal("UseLottery", Icon(first));
            Assert.Equal("1/1", Text(first, "txt_slider"));
            Assert.Equal("领取", Text(first, "btn_task/txt_task"));

            Tap(first);
            Assert.Equal("+0.2元", TestGame.Text("UICanvas/Popup/popup_reward_props/root/txt_num"));
            // Compared to three decimal places because the balance is a float.
            Assert.Equal(before + 0.2f, UserMan.Instance.UserMoney, 3);
            // After the claim the entry is found at the end of the list, marked as received with
            // its button hidden.
            var last = Items().Last();
            Assert.Equal("UseLottery", Icon(last));
            Assert.True(last.Find("txt_have_receive").gameObject.activeSelf);
            Assert.False(last.Find("btn_task").gameObject.activeSelf);

            TestGame.Run("click popup_reward_props/root/btn_close", "wait 1", "click btn_achievement", "wait 0.5");
            var draw = Items().First(i => Icon(i) == "UseLottery");
            // The same draw counts 1 toward the achievement's target of 10, so that entry still
            // offers to go.
            Assert.Equal("1/10", Text(draw, "txt_slider"));
            Assert.Equal("前往", Text(draw, "btn_task/txt_task"));
        }

        [Fact]
        public void AButtonBelowItsTargetClosesThePopupOnEitherTab()
        {
            OpenTasks();
            // The first daily task stands at 0/20, so its button closes the popup instead of
            // paying.
            Tap(Items()[0]);
            Assert.Null(TestGame.Find("popup_task"));

            TestGame.Run("click btn_task", "wait 1", "click btn_achievement", "wait 0.5");
            Tap(Items()[0]);
            Assert.Null(TestGame.Find("popup_task"));
            // A press below target opens no reward popup either.
            Assert.Null(TestGame.Find("popup_reward_props"));
        }

        [Fact]
        public void SortPutsClaimableFirstAndClaimedAfterTheRestBySwapping()
        {
            // Statuses 0, 2, 1, 2 for task ids 1 to 4.
            var list = new List<TaskItemData>(new[] { 0, 2, 1, 2 }.Select((s, i) => new TaskItemData { taskId = i + 1, status = s }));
            var sort = typeof(PopupTask).GetMethod("SortTaskList", BindingFlags.NonPublic | BindingFlags.Instance);
            // GetUninitializedObject builds the popup without running any constructor or scene
            // setup, leaving every field at its default, so the method works on the passed list
            // alone.
            sort.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(PopupTask)), new object[] { list });
            // Trace: both status 2 entries (ids 2 and 4) move to the front in their old order, the
            // status 1 entry (id 3) goes last, and the status 0 entry (id 1) stays between them.
            Assert.Equal(new[] { 2, 4, 1, 3 }, list.Select(t => t.taskId));
        }
    }
}
