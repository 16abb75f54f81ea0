using System.Collections;
using LanvaTec;
using SYROTO.Runtime.Network;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The start: sits on the scene's first GameObject beside BootLoader, sets the SDK and the
    /// managers going, then opens the game and plays the level the user data holds.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        private BootLoader _boot;

        private void Start()
        {
            // The SDK first: Vendor reads its settings and hooks its callbacks, and the managers
            // after it ask Vendor for money and business state.
            GalroZa.Init();
            Vendor.Instance.Init();
            SessionMan.Instance.Init();
            NetworkMan.Instance.Init();
            GalroZa.OnPause -= OnAppPause;
            GalroZa.OnPause += OnAppPause;
            GalroZa.OnQuit -= OnAppQuit;
            GalroZa.OnQuit += OnAppQuit;

            _boot = GetComponent<BootLoader>();
            var startup = Launch();
            if (_boot != null)
            {
                // Offline, BootLoader loads the saved game config and then runs the launch.
                _boot.Startup(startup);
            }
            if (_boot == null || GNet.IsAvailable)
            {
                StartCoroutine(startup);
            }
        }

        private IEnumerator Launch()
        {
            DataMan.Instance.Init(_boot != null ? _boot.GameConfigData : "");
            UserMan.Instance.Init();
            UIMan.Instance.Init();
            // The business side's own messages are shown as the game's toasts.
            Vendor.Instance.SetToastCallback(msg => UIMan.Instance.Toast(msg));
            GameMan.Instance.Init();
            RedPacketMan.Instance.Init();
            yield return null;
            // A saved board continues: its balls are raised and fall back into place.
            var user = UserMan.Instance.UserData;
            var level = GameConfig.Instance.levels.Get(user.level) ?? GameConfig.Instance.levels.Get(1);
            GameController.Create().StartLevel(level, user.balls != null && user.balls.Count > 0);
        }

        private void Update()
        {
            SessionMan.Instance.OnUpdate();
        }

        private static void OnAppPause(bool paused)
        {
            SessionMan.Instance.OnAppPaused(paused);
            if (paused)
            {
                UserMan.Instance.Save();
            }
        }

        private static void OnAppQuit()
        {
            UserMan.Instance.Save();
        }
    }
}
