/*
 * Plays levels through touch and release commands and inspects GameController by reflection: its
 * private _balls list, _poolBalls stack and _lastUid. StartOn writes a save file with a chosen
 * level, score and board and starts on it, so merges, wins, warnings and losses can be set up
 * directly instead of played towards. Balls tells dropped balls, with physics on, from the single
 * waiting ball.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        private static GameController Game => GameController.Instance;

        // A player past the first-start popups whose saved board holds these balls (config id, local y; x = 0).
        private static string StartOn(int level, int score, params (int id, int y)[] balls)
        {
            var folder = TestGame.StartPastGuides();
            Player.Quit();
            var list = string.Join(",", balls.Select(b => $"{{\"id\":{b.id},\"x\":0,\"y\":{b.y}}}"));
            File.WriteAllText(Path.Combine(folder, UserDataIO.SAVED_USER_DATA_NAME), $"{{\"userName\":\"u\",\"level\":{level},\"score\":{score},\"balls\":[{list}]}}");
            TestGame.Start(folder);
            return folder;
        }

        private static GameBallBase[] Balls(bool dropped = true)
        {
            // Active balls whose physics state matches dropped; passing false gives the ball
            // waiting to drop.
            var balls = (System.Collections.Generic.List<GameBallBase>)Field("_balls").GetValue(Game);
            return balls.Where(b => b.Active && b.PhysicsEnabled == dropped).ToArray();
        }

        private static FieldInfo Field(string name) => typeof(GameController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Values of the dropped balls, sorted ascending.
        /// </summary>
        private static int[] Values() => Balls().Select(b => b.Value).OrderBy(v => v).ToArray();

        /// <summary>
        /// The null-conditional steps give null rather than throwing when either object is missing.
        /// </summary>
        private static GameObject Child(string name, string path) => TestGame.Find(name)?.transform.Find(path)?.gameObject;

        private static string Text(string name, string path) => Child(name, path)?.GetComponent<TMPro.TMP_Text>().text;

        private static string Sprite() => Child("target_bubble_node", "target_ball").GetComponent<UnityEngine.UI.Image>().sprite.name;

        // A column of 128s and 256s at x = 540; five reach above the warning line, six above the dead line.
        private static readonly (int, int)[] Column = { (7, -580), (8, -360), (7, -140), (8, 80), (7, 300), (8, 520) };

        [Fact]
        public void TouchAimsTheWaitingBallAndReleaseDropsIt()
        {
            TestGame.StartPastGuides();
            var ball = Balls(false).Single();
            // This first touch leaves the ball at 540; after the task popup is closed, a touch at
            // 300 moves both the ball and the pointer there.
            TestGame.Run("touch 90 1410");
            Assert.Equal(540, ball.Position.x, 1);
            TestGame.Run("release", "click UICanvas/Popup/popup_task/root/btn_close", "wait 1", "touch 300 1500");
            Assert.Equal(300, ball.Position.x, 1);
            Assert.Equal(300, Child("pointer_node", "root/pointer").transform.position.x, 1);
            Assert.Contains("PlayOneShot sfx_fire", TestGame.Captured(() => TestGame.Run("release", "wait 0.5")));
            Assert.True(ball.PhysicsEnabled && ball.Position.y < 1500);
            Assert.False(Child("pointer_node", "root").activeSelf);
            TestGame.Run("wait 1");
            // After the drop a new waiting ball appears at (540, 1560) while the dropped one keeps
            // its x of 300.
            Assert.Equal(new Vector2(540, 1560), (Vector2)Balls(false).Single().Position);
            Assert.Equal(300, ball.Position.x, 1);
        }

        [Fact]
        public void SightDotsStopAtTheBallBelowAndTheFirstImpactSparks()
        {
            StartOn(1, 0, Column.Take(5).ToArray());
            TestGame.Run("wait 1", "click UICanvas/Popup/popup_new_money/root/btn_close", "touch 540 1500");
            // The first dots child is skipped; of the rest, only those above y 1336 are active, so
            // the sight line stops over the column's top ball.
            var dots = Child("pointer_node", "root/pointer/dots").transform.Cast<Transform>().Skip(1).ToArray();
            Assert.Contains(dots, d => d.gameObject.activeSelf);
            Assert.All(dots, d => Assert.Equal(d.position.y > 1336, d.gameObject.activeSelf));
            Assert.False(Child("fx", "fx_hit_sparks").activeSelf);
            TestGame.Run("release", "wait 0.5");
            Assert.True(Child("fx", "fx_hit_sparks").activeSelf);
        }

        [Fact]
        public void TwoDroppedBallsOfEqualValueMergeIntoTheNextAndScore()
        {
            // The saved 2 and the dropped 2, the first drop on an empty board, merge into a 4 and
            // the score rises from 0 to 2.
            StartOn(1, 0, (1, -630));
            TestGame.Run("wait 1", "click UICanvas/Popup/popup_new_money/root/btn_close", "touch 540 1500", "release", "wait 2");
            Assert.Equal(new[] { 4 }, Values());
            Assert.Equal("2", TestGame.Text("tmp_score"));
            Assert.Equal(2, Game.Score);
        }

        [Fact]
        public void ChainedMergesShowTheCombo()
        {
            StartOn(1, 0, (2, -630), (1, -540));
            // The dropped 2 merges with the 2 into a 4, and that 4 with the saved 4 into an 8; the
            // score gains 2 and then 4, giving 6.
            TestGame.Run("wait 1", "click UICanvas/Popup/popup_new_money/root/btn_close", "touch 540 1500", "release", "wait 1.4");
            Assert.Equal(new[] { 8 }, Values());
            Assert.Equal(6, Game.Score);
            // Each merge is reported to the business side, which counts them for its combo packet.
            Assert.Equal(2, typeof(com.xstone.android.xsbusi.XSBusiSdk).GetField("_merges", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            Assert.NotNull(TestGame.Find("fx_combo_bingo"));
            Assert.Equal("txt_combo_two", Child("fx_combo_number", "fx_combo_number_obj/txt_number").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.True(Child("fx_combo_number", "fx_combo_number_obj").activeSelf);
        }

        [Fact]
        public void AStaleMergeOfABallAlreadyMergedIsRefused()
        {
            // Three overlapping 2s, the top pair first: its merge turns the middle ball into a 4 while
            // the bottom pair's event, queued as 2 and 2, still waits.
            StartOn(1, 0, (1, -490), (1, -560), (1, -630));
            // Only one merge happens, score 2: the bottom pair's queued event no longer matches
            // its balls and is refused.
            TestGame.Run("wait 3");
            Assert.Equal(new[] { 2, 4 }, Values());
            Assert.Equal(2, Game.Score);
        }

        [Fact]
        public void ReachingTheTargetWinsAndStartsTheNextLevelOnTheKeptBoard()
        {
            // The two 16s merge into a 32, taking the score to 10 + 16 = 26, and reaching the
            // level's target wins.
            var log = TestGame.Captured(() => StartOn(1, 10, (4, -600), (4, -400)));
            TestGame.Run("wait 1");
            // The win reports its watermelon and asks for the target packet.
            Assert.Equal(1, global::Vendor.TotalMelonCount);
            Assert.Contains($"\"realSource\":{com.xstone.android.xsbusi.XSBusiSdk.REWARD_ID_TARGET}", log);
            Assert.NotNull(TestGame.Find("window_success"));
            // The level's start delay does not turn the won level back to play.
            TestGame.Run("wait 1");
            Assert.False(Game.IsPlayingState);
            TestGame.Run("wait 5");
            Assert.Null(TestGame.Find("window_success"));
            Assert.Equal(2, Game.LevelConfig.id);
            Assert.Equal("ball_n64a", Sprite());
            // The 32 stays on the board into level 2, and the saved file already holds level 2 and
            // score 26.
            Assert.Equal(new[] { 32 }, Values());
            var saved = UserDataIO.LoadOrCreat();
            Assert.Equal((2, 26), (saved.level, saved.score));
        }

        [Fact]
        public void ABallAboveTheWarningLineOnlyWarns()
        {
            // Five balls reach above the warning line but not above the dead line, so play goes
            // on.
            StartOn(2, 40, Column.Take(5).ToArray());
            TestGame.Run("wait 3");
            Assert.True(Child("level_1", "warning_line").activeSelf);
            Assert.True(Game.IsPlayingState);
        }

        [Fact]
        public void AStackAboveTheDeadLineLosesAndRestartsLevelOne()
        {
            // All six balls reach above the dead line, so the level is lost.
            StartOn(2, 40, Column);
            TestGame.Run("wait 5");
            Assert.False(Game.IsPlayingState);
            // A merge in the loss animation collects a ball that the clear pools too: it goes to the pool once.
            Game.CollectBall(((System.Collections.Generic.List<GameBallBase>)Field("_balls").GetValue(Game))[0]);
            // The spotlight is on the top of the stack, not on the waiting ball above it.
            var spot = (UnityEngine.UI.Image)typeof(CircleMaskController).GetField("_target", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CircleMaskController.Instance);
            Assert.InRange(spot.transform.position.y, 1400, 1500);
            // Both the score and the best score show the 40 from the save.
            Assert.Equal("40", Text("window_failure", "root/txt_score"));
            Assert.Equal("40", Text("window_failure", "root/txt_maxscore"));
            TestGame.Run("click btn_again", "wait 3");
            Assert.True(Game.IsPlayingState);
            Assert.Empty(Values());
            var pool = (System.Collections.Generic.Stack<GameBallBase>)Field("_poolBalls").GetValue(Game);
            // The ball collected twice above must appear in the pool only once.
            Assert.Equal(pool.Count, pool.Distinct().Count());
            Assert.Equal((1, "0"), (Game.LevelConfig.id, TestGame.Text("tmp_score")));
            Assert.Equal("ball_n32a", Sprite());
            var saved = UserDataIO.LoadOrCreat();
            // Losing resets the save to level 1, score 0 and an empty board.
            Assert.Equal((1, 0, 0), (saved.level, saved.score, saved.balls.Count));
        }

        [Fact]
        public void QuitMidLevelAndRestartRestoresTheBoard()
        {
            var folder = TestGame.StartPastGuides();
            TestGame.Run("touch 300 1500", "release", "wait 1.5", "touch 800 1500", "release", "wait 2");
            // Ordered by x so both boards are compared ball by ball; the restored positions must
            // each lie within 5 units.
            var before = Balls().Select(b => (b.Value, b.Position)).OrderBy(b => b.Position.x).ToArray();
            TestGame.Restart(folder);
            TestGame.Run("wait 1");
            var after = Balls().Select(b => (b.Value, b.Position)).OrderBy(b => b.Position.x).ToArray();
            Assert.Equal(before.Select(b => b.Value), after.Select(b => b.Value));
            Assert.All(before.Zip(after), p => Assert.True(Vector3.Distance(p.First.Position, p.Second.Position) < 5));
        }

        [Fact]
        public void RulesOfNextBallAndUid()
        {
            StartOn(1, 0, (3, -600));
            // On an empty board the first drop value is used, whatever is restored after it.
            Assert.Equal(2, Balls(false).Single().Value);
            // GetNext on 10 gives the 2048 of id 11, and on 11, which has no next, stays at 2048.
            Assert.Equal(2048, GameConfig.Instance.balls.GetNext(11).value);
            Assert.Equal(2048, GameConfig.Instance.balls.GetNext(10).value);
            // Starting just below the top, the next uid is int.MaxValue and the counter then wraps
            // to 1, never 0 or a negative.
            Field("_lastUid").SetValue(Game, int.MaxValue - 1);
            Assert.Equal(new[] { int.MaxValue, 1, 2 }, new[] { Game.GenUid(), Game.GenUid(), Game.GenUid() });
        }
    }
}
