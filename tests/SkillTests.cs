/*
 * Checks the hammer and bomb skills and the advice popup that offers them, on boards built by
 * dropping balls at chosen x positions. Board starts a game, closes both start popups, and drops
 * one ball per x with waits for each to settle. Balls lists the active balls including the waiting
 * one. Ball, At and Count look up positions, active UI objects and skill counters. Done parses the
 * SDK task list to read how often an action was counted, which confirms that a skill use or a
 * video was recorded.
 */
using System.Linq;
using System.Text.Json.Nodes;
using com.xstone.android.xsbusi;
using SYROTO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkillTests
    {
        private static UserMan User => GSingleton<UserMan>.Instance;

        // A fresh game with the start popups closed and a ball dropped at each x, 200+ apart so none merge.
        private static void Board(params int[] xs)
        {
            TestGame.Start();
            TestGame.Run("click btn_close", "wait 2", "click btn_close", "wait 2");
            foreach (int x in xs)
            {
                // A touch at height 1500 followed by release drops the waiting ball at x; 1.5 s
                // lets it land.
                TestGame.Run($"touch {x} 1500", "release", "wait 1.5");
            }
            TestGame.Run("wait 1");
        }

        // Balls on the board, the waiting one included.
        private static Transform[] Balls()
        {
            var node = TestGame.Find("ball_node").transform;
            // Only active children count, so balls that are removed but kept in the node are
            // skipped.
            return Enumerable.Range(0, node.childCount).Select(node.GetChild).Where(t => t.gameObject.activeSelf).ToArray();
        }

        /// <summary>
        /// Matches a ball within one unit of x and above minY; minY singles out the waiting ball,
        /// which sits high.
        /// </summary>
        private static bool Ball(float x, float minY = 0) => Balls().Any(t => System.Math.Abs(t.position.x - x) < 1 && t.position.y > minY);

        private static GameObject At(string name, string path)
        {
            var t = TestGame.Find(name)?.transform.Find(path);
            // Null both when the object is missing and when it is inactive in the hierarchy, so
            // callers can assert visibility with a null check.
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        private static string Count(string skill) => At(skill, "btn_skill/num_bg/txt_skill_num")?.GetComponent<TMPro.TMP_Text>().text;

        /// <summary>
        /// First throws if the task list has no entry for the action.
        /// </summary>
        private static int Done(ActionType action) => (int)JsonNode.Parse(XSBusiSdk.getTaskList())["data"]["taskList"].AsArray()
            .First(t => (int)t["taskTag"] == (int)action)["alreadyNum"];

        private static int UseItems() => Done(ActionType.UseItem);

        [Fact]
        public void HammerSmashesTheTappedBallAndAMissKeepsTheHammer()
        {
            // Two dropped balls plus the waiting one make three.
            Board(300, 780);
            User.AddHammmerNum(2);
            Assert.Equal("x2", Count("hammer"));

            TestGame.Run("click hammer/btn_skill");
            Assert.NotNull(TestGame.Find("popup_prompt"));
            TestGame.Run("wait 0.2");
            // Arming lowers the hammer below its rest height of 114 and shows its effect.
            Assert.True(TestGame.Find("hammer").transform.position.y < 114);
            Assert.True(TestGame.Find("fx_hammer").activeSelf);
            // A tap on an empty spot misses. The hammer is kept, the effect ends, and no item use
            // is counted.
            TestGame.Run("touch 540 900", "release", "wait 1");
            Assert.Equal(3, Balls().Length);
            Assert.Equal(2, User.UserData.hammerNum);
            Assert.Null(TestGame.Find("fx_hammer"));
            Assert.Equal(0, UseItems());

            // A hit removes only the ball at 300. It spends one hammer, returns the hammer to 114
            // and counts one use.
            TestGame.Run("click hammer/btn_skill", "wait 1", "touch 300 318", "release", "wait 1");
            Assert.Equal(2, Balls().Length);
            Assert.False(Ball(300));
            Assert.True(Ball(780));
            Assert.Equal(1, User.UserData.hammerNum);
            Assert.Equal("x1", Count("hammer"));
            Assert.Equal(114, TestGame.Find("hammer").transform.position.y, 1);
            Assert.Equal(1, UseItems());
        }

        [Fact]
        public void BombRemovesThreeBallsButNotTheWaitingOne()
        {
            Board(200, 540, 880);
            User.AddBombNum(2);
            TestGame.Run("click bomb/btn_skill", "wait 0.5");
            var fx = At("window_game_main", "root/fx").transform;
            // One bomb effect appears per board ball.
            Assert.Equal(3, Enumerable.Range(0, fx.childCount).Count(i => fx.GetChild(i).name == "fx_bomb" && fx.GetChild(i).gameObject.activeSelf));
            TestGame.Run("wait 6");
            Assert.Single(Balls());
            // Only the waiting ball, high at x 540, survives; one bomb is spent and one use
            // counted.
            Assert.True(Ball(540, 1500));
            Assert.Equal(1, User.UserData.bombNum);
            Assert.Equal("x1", Count("bomb"));
            Assert.Equal(1, UseItems());
        }

        [Fact]
        public void WithNoneLeftAVideoGivesOneAndAnEmptyBoardToasts()
        {
            Board();
            TestGame.Run("click hammer/btn_skill");
            // With no ball on the board the hammer only toasts and offers no reward.
            Assert.Equal("场内没有可消除的球球", At("popup_toast", "root/canvas_group/content/label")?.GetComponent<TMPro.TMP_Text>().text);
            Assert.Null(TestGame.Find("popup_reward_props"));

            // With a ball present and no hammers left, the button plays a video instead. The video
            // grants +1, counts one WatchRV and shows the TV icon.
            TestGame.Run("touch 300 1500", "release", "wait 2", "click hammer/btn_skill", "wait 1");
            Assert.Equal("+1", At("popup_reward_props", "root/txt_num").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal(1, Done(ActionType.WatchRV));
            Assert.True(At("hammer", "btn_skill/icon_tv") != null);
            TestGame.Run("click popup_reward_props/root/btn_close", "wait 1");
            Assert.Null(TestGame.Find("popup_reward_props"));
            Assert.Equal(1, User.UserData.hammerNum);
            Assert.Equal("x1", Count("hammer"));
        }

        [Fact]
        public void AdviceOffersASkillAfterTenQuietSecondsWithSixBalls()
        {
            Board(100, 320, 540, 760, 980);
            // Five dropped balls plus the waiting one make six. Holding the touch is not quiet
            // time, so no popup shows while held.
            TestGame.Run("touch 540 1500", "wait 11");
            Assert.Null(TestGame.Find("popup_prompt_use"));
            TestGame.Run("release", "wait 9");
            Assert.Null(TestGame.Find("popup_prompt_use"));
            // The popup appears 11 quiet seconds after release and not at 9.
            TestGame.Run("wait 2");
            Assert.NotNull(TestGame.Find("popup_prompt_use"));

            // Giving up restarts the wait: nothing at 9 s, an offer by 11 s. Each offer shows
            // exactly one of hammer or bomb.
            TestGame.Run("click btn_giveup", "wait 9");
            Assert.Null(TestGame.Find("popup_prompt_use"));
            TestGame.Run("wait 2");
            bool hammer = At("popup_prompt_use", "root/hammer") != null;
            Assert.NotEqual(hammer, At("popup_prompt_use", "root/bomb") != null);
            // One of each is granted so btn_use works whichever skill was offered.
            User.AddHammmerNum(1);
            User.AddBombNum(1);
            TestGame.Run("click btn_use", "wait 0.5");
            Assert.Null(TestGame.Find("popup_prompt_use"));
            Assert.NotNull(TestGame.Find(hammer ? "fx_hammer" : "fx_bomb"));
        }
    }
}
