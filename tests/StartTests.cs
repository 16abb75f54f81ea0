/*
 * Checks that a fresh start reaches the playing state with a ball waiting under ball_node and the
 * main window open.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesPlayingWithAWaitingBall()
        {
            TestGame.Start();
            Assert.True(GameController.Instance.IsPlayingState);
            Assert.StartsWith("ball_", TestGame.Find("ball_node").transform.GetChild(0).name);
            Assert.NotNull(TestGame.Find("window_game_main"));
        }
    }
}
