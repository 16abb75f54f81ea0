/*
 * Drives the in-game debug options through TestGame's scripted commands ("option", "wait",
 * "touch", "click") and checks what they change: the play state and result windows, the ball
 * prefab and ground physics, and the popups. Every test starts a game through TestGame.Start or
 * StartPastGuides. The physics tests keep the folder that Start returns and reopen it with
 * TestGame.Restart, so they can tell a value that was saved from one that was only applied.
 * Options are named both by their display label and by a field-like name, and the tests mix both
 * forms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DebugOptionTests
    {
        /// <summary>
        /// Evaluated on every read, so each assertion sees the prefab that new balls are built from
        /// at that moment, not a live ball.
        /// </summary>
        private static GameObject BallPrefab => ResMan.LoadGameObject(G.Address.GameBall);

        /// <summary>
        /// Bounce and friction options aimed at the ground are checked on the shared material of
        /// the ground wall's Rigidbody2D.
        /// </summary>
        private static PhysicsMaterial2D GroundMaterial => TestGame.Find<Rigidbody2D>("wall_ground").sharedMaterial;

        [Fact]
        public void WinOptionEndsTheLevelAndTheNextOneStarts()
        {
            TestGame.Start();
            // The half-second wait lets the win take hold before the play state and the success
            // window are checked.
            TestGame.Run("option 立即胜利", "wait 0.5");
            Assert.False(GameController.Instance.IsPlayingState);
            Assert.NotNull(TestGame.Find("window_success"));
            // Eight seconds covers the success window closing and the next level starting; the id
            // going from 1 to 2 shows play moved on to the next level config.
            TestGame.Run("wait 8");
            Assert.Null(TestGame.Find("window_success"));
            Assert.Equal(2, GameController.Instance.LevelConfig.id);
            Assert.True(GameController.Instance.IsPlayingState);
        }

        [Fact]
        public void LoseOptionShowsTheFailureAndTheNextTryStartsAtLevelOne()
        {
            TestGame.StartPastGuides();
            // A ball that rests alone on the ground never lands on another: it is hidden, not burst.
            TestGame.Run("option DebugGameWin", "wait 8", "touch 100 1500", "release", "wait 2", "option 立即失败", "wait 4");
            Assert.NotNull(TestGame.Find("window_failure"));
            Assert.False(GameController.Instance.IsPlayingState);
            // The retry button starts over at level 1, not at the level that was lost.
            TestGame.Run("click window_failure/root/btn_again", "wait 4");
            Assert.Null(TestGame.Find("window_failure"));
            Assert.Equal(1, GameController.Instance.LevelConfig.id);
            Assert.True(GameController.Instance.IsPlayingState);
            // The lost board is pooled: only the waiting ball is left, a 2 as on an empty board.
            var ball = Assert.Single(TestGame.Find("ball_node").transform.Cast<Transform>(), b => b.gameObject.activeSelf);
            Assert.Equal("ball_n2a", ball.Find("image").GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void PhysicsValueAppliesAtOnceAndIsReadBackAfterARestart()
        {
            // The folder is kept so the later Restart reopens this player's data, not the data of
            // the second Start.
            var folder = TestGame.Start();
            // Taken before the options run, so the friction check shows the change reaching a ball
            // that already existed.
            var ball = TestGame.Find("ball_node").transform.GetChild(0).GetComponent<Rigidbody2D>();
            TestGame.Run("option 重力倍数(越大下落越快) 6", "option BallFriction 0.5", "option GroundBounce 0.3");
            Assert.Equal(6f, BallPrefab.GetComponent<Rigidbody2D>().gravityScale);
            Assert.Equal(0.5f, ball.sharedMaterial.friction);
            Assert.Equal(0.3f, GroundMaterial.bounciness);

            // A second Start shows gravity back at its default of 4, so the 6 belongs to the first
            // save and is not left behind in the prefab for other games.
            TestGame.Start();
            Assert.Equal(4f, BallPrefab.GetComponent<Rigidbody2D>().gravityScale);
            // Reopening the first folder brings back all three values, in
            // GameController.GravityScale as well as on the prefab and ground material.
            TestGame.Restart(folder);
            Assert.Equal(6f, GameController.GravityScale);
            Assert.Equal(6f, BallPrefab.GetComponent<Rigidbody2D>().gravityScale);
            Assert.Equal(0.5f, BallPrefab.GetComponent<Rigidbody2D>().sharedMaterial.friction);
            Assert.Equal(0.3f, GroundMaterial.bounciness);
        }

        [Fact]
        public void ResetRestoresTheDefaultsAndSavesThem()
        {
            var folder = TestGame.Start();
            // The reset runs last, so both values set just before it return to their defaults:
            // gravity 4 and ground friction 1.
            TestGame.Run("option GravityScale 9", "option GroundFriction 0.1", "option 重置物理参数");
            Assert.Equal(4f, BallPrefab.GetComponent<Rigidbody2D>().gravityScale);
            Assert.Equal(1f, GroundMaterial.friction);
            // The second game's GravityScale 9 goes to another folder; reopening the first one
            // still reads 4, which shows the reset values were saved, not only applied.
            TestGame.Start();
            TestGame.Run("option GravityScale 9");
            TestGame.Restart(folder);
            Assert.Equal(4f, GameController.GravityScale);
        }

        [Fact]
        public void PopupOptionsOpenTheirPopups()
        {
            TestGame.Start();
            TestGame.Run("option 合成红包", "option 超级红包", "option 幸运红包", "option 目标红包");
            // Each of the four options must leave a popup object of the matching name in the
            // scene.
            foreach (var name in new[] { "popup_combo_money", "popup_super_money", "popup_lucky_money", "popup_target_money" })
            {
                Assert.NotNull(TestGame.Find(name));
            }
        }

        [Fact]
        public void SentSampleConfigIsQueuedAsItsSourcesPacketAndClaimed()
        {
            TestGame.StartPastGuides();
            // The sample's source is the float packet's, which the game claims at once; the business
            // side never issued that config, so it refuses it.
            var log = TestGame.Captured(() => TestGame.Run("option 发送红包数据", "wait 1"));
            // Matched as a raw substring, so the key order and spacing of the logged JSON must be
            // exactly this.
            Assert.Contains("\"action\":\"redpacket_got\",\"jsonData\":{\"code\":\"1\"", log);
        }

        [Fact]
        public void WithNoGameRunningTheGuardedOptionsDoNothing()
        {
            TestGame.Start();
            // Player.Reset after Start leaves no game running; each guarded option must then
            // create nothing, so the scene has no root objects at all.
            Player.Reset();
            TestGame.Run("option 立即胜利", "option 立即失败", "option 合成红包", "option 超级红包", "option 幸运红包", "option 目标红包");
            Assert.Empty(GameObject.Roots);
        }
    }
}
