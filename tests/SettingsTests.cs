/*
 * Checks the settings popup and several start-of-game UI pieces through the TestGame harness:
 * sound and music choices across a restart, the account area with the business switch off or on,
 * unbinding, the one-time guide, toast timing and the barrage subtitle. Tests open settings after
 * closing the guide hand. They read results from sprite names, label text and captured standard
 * output.
 */
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Null when the object, its Image or its sprite is missing, so a hidden button compares
        /// unequal rather than throwing.
        /// </summary>
        private static string Sprite(string name) => TestGame.Find<Image>(name)?.sprite?.name;

        /// <summary>
        /// Runs the commands and returns what the game wrote to standard output meanwhile.
        /// </summary>
        private static string Output(params string[] commands) => TestGame.Captured(() => TestGame.Run(commands));

        private const string Setting = "UICanvas/Popup/popup_setting/root/";

        /// <summary>
        /// Waits out the start's popups (guide ball, new-user red packet), then opens the settings.
        /// </summary>
        private static void OpenSettings()
        {
            // Callers close the guide hand first; these waits then clear the new-money popup
            // before the settings button is clicked.
            TestGame.Run("wait 3", "click popup_new_money/root/btn_close", "wait 0.5", "click btn_settings");
        }

        [Fact]
        public void SoundAndMusicChoicesHoldAcrossRestart()
        {
            var folder = TestGame.Start();
            TestGame.Run("click popup_guide_hand/btn_close");
            OpenSettings();
            TestGame.Run("click btn_sound");
            // Turning music off stops the bgm_1 source, and both buttons switch to their off
            // sprites.
            Assert.Contains("AudioSource.Stop bgm_1", Output("click btn_music"));
            Assert.Equal("btn_voice_off_01", Sprite(Setting + "btn_sound"));
            Assert.Equal("btn_music_off_01", Sprite(Setting + "btn_music"));

            // Restarting on the same folder brings back the saved choices, so no audio plays at
            // startup. Turning music on again plays bgm_1 while sound stays off.
            Assert.DoesNotContain("AudioSource.Play", TestGame.Captured(() => TestGame.Restart(folder)));
            OpenSettings();
            Assert.Contains("AudioSource.Play bgm_1", Output("click btn_music"));
            Assert.Equal("btn_voice_off_01", Sprite(Setting + "btn_sound"));
            Assert.Equal("btn_music_on_01", Sprite(Setting + "btn_music"));
            // Splitting on the marker yields three pieces when the output holds two URL opens, one
            // for each button.
            Assert.Equal(3, Output("click btn_user", "click btn_privacy").Split("OpenURL: http").Length);
        }

        /// <summary>
        /// Reads the SDK's non-public static settings object by reflection. Edits to it are shared
        /// by every later test, which is why the business-closed test restores its flag in finally.
        /// </summary>
        private static readonly JsonNode Settings = (JsonNode)typeof(com.xstone.android.xsbusi.XSBusiSdk).GetField("S", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        [Fact]
        public void BusinessClosedHidesCancelAndAccount()
        {
            // Set before Start so the game sees business closed from the beginning.
            Settings["businessOpen"] = false;
            try
            {
                TestGame.Start();
                Vendor.Instance.WXBind(null);
                TestGame.Run("click popup_guide_hand/btn_close");
                OpenSettings();
                Assert.Null(TestGame.Find(Setting + "btn_cancel"));
                // With business closed, the cancel button is absent and the name label is empty
                // even though an account is bound.
                Assert.Equal("", TestGame.Text(Setting + "txt_name"));
            }
            finally
            {
                Settings["businessOpen"] = true;
            }
        }

        [Fact]
        public void AccountShowsWhileBoundAndCancelUnbinds()
        {
            TestGame.Start();
            Vendor.Instance.WXBind(null);
            TestGame.Run("click popup_guide_hand/btn_close");
            OpenSettings();
            // A bound account shows its name and game id in the settings.
            Assert.Equal("测试玩家", TestGame.Text(Setting + "txt_name"));
            Assert.Equal("phoneid: 20000001", TestGame.Text(Setting + "txt_gameid"));
            // The avatar is fetched from its file:// address: the image beside the settings, 64x64.
            TestGame.Run("wait 0.1");
            Assert.Equal(64, TestGame.Find<Image>(Setting + "icon").sprite.rect.width);

            // Cancel unbinds, puts back the default name and icon, and toasts the success message.
            TestGame.Run("click btn_cancel");
            Assert.False(Vendor.Instance.IsWXBind);
            Assert.Equal("球球对对碰", TestGame.Text(Setting + "txt_name"));
            Assert.Equal("npc_a03", Sprite(Setting + "icon"));
            Assert.Equal("账号已成功注销，将在7日内审核", TestGame.Text("UICanvas/Toast/popup_toast/root/canvas_group/content/label"));
            // The 2.5 s wait outlasts the first toast, which closes by 2.1 s. A second cancel
            // while unbound then toasts the not-logged-in message.
            TestGame.Run("wait 2.5", "click btn_cancel");
            Assert.Equal("账号尚未登录，请先绑定微信", TestGame.Text("UICanvas/Toast/popup_toast/root/canvas_group/content/label"));
        }

        [Fact]
        public void GuideShowsOnceThenTheGuideBallMovesTheTarget()
        {
            const string target = "UICanvas/Content/window_game_main/root/top_anchor/top/target_bubble_node/target_ball";
            var folder = TestGame.Start();
            // On a first start the guide hand shows and the target ball is not yet placed.
            Assert.NotNull(TestGame.Find("UICanvas/Popup/popup_guide_hand"));
            Assert.Null(TestGame.Find(target));

            // Closing the hand clears IsGuide and opens the guide-ball popup. That popup closes by
            // 1.5 s and leaves ball_n32a as the target.
            TestGame.Run("click popup_guide_hand/btn_close");
            Assert.False(UserMan.Instance.IsGuide);
            Assert.Null(TestGame.Find("UICanvas/Popup/popup_guide_hand"));
            Assert.NotNull(TestGame.Find("UICanvas/Popup/popup_guide_ball"));
            TestGame.Run("wait 1.5");
            Assert.Null(TestGame.Find("UICanvas/Popup/popup_guide_ball"));
            Assert.Equal("ball_n32a", Sprite(target));

            // IsGuide is kept in the folder, so a restart skips the guide hand.
            TestGame.Restart(folder);
            Assert.Null(TestGame.Find("UICanvas/Popup/popup_guide_hand"));
        }

        [Fact]
        public void ToastRisesFadesAndClosesItself()
        {
            TestGame.Start();
            // One second in, the toast is fully opaque and has risen to y 100. It has closed
            // itself by 2.1 s.
            UIMan.Instance.Toast("提示");
            TestGame.Run("wait 1");
            var group = TestGame.Find<CanvasGroup>("UICanvas/Toast/popup_toast/root/canvas_group");
            Assert.Equal("提示", TestGame.Text("UICanvas/Toast/popup_toast/root/canvas_group/content/label"));
            Assert.Equal(1f, group.alpha, 2);
            Assert.Equal(100f, group.transform.localPosition.y, 1);
            TestGame.Run("wait 1.1");
            Assert.Null(TestGame.Find("UICanvas/Toast/popup_toast"));
        }

        [Fact]
        public void BarrageShowsANameAndItsAmountFromGameConfig()
        {
            const string subtitle = "UICanvas/Content/window_game_main/root/top_anchor/top/subtitle/subtitle_bg";
            TestGame.Start();
            // The barrage is absent at 8 s, shows by 11 s and is gone again by 20 s.
            TestGame.Run("wait 8");
            Assert.Null(TestGame.Find(subtitle));
            TestGame.Run("wait 3");
            var text = TestGame.Text(subtitle + "/subtitle_canvas/txt_barrage");
            // Passes when some configured entry supplies both the coloured name and the bold
            // amount in the text.
            Assert.Contains(GameConfig.Instance.names.datas, n => text.Contains($">{n.name}</color>") && text.Contains($"<b>{n.money}</b>"));
            TestGame.Run("wait 9");
            Assert.Null(TestGame.Find(subtitle));
        }
    }
}
