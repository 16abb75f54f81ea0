// Test helper: starts the game in this process as the host does, on an app-data folder of the test's own.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SYROTO.Event;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestGame
    {
        public static string NewFolder()
        {
            return Directory.CreateTempSubdirectory("merge-game-").FullName;
        }

        /// <summary>
        /// A fresh start, as a new process would have it: online, no objects, no bound events, no singletons.
        /// </summary>
        public static string Start(string folder = null)
        {
            folder = folder ?? NewFolder();
            Player.Reset();
            Application.Offline = false;
            GEvent.EventTable.Clear();
            ClearStatics();
            Host.Program.Start(folder);
            return folder;
        }

        /// <summary>
        /// A new player past the first-start popups (guide hand, guide ball, new-player packet), on the main window.
        /// </summary>
        public static string StartPastGuides()
        {
            var folder = Start();
            Run("wait 1", "click btn_close", "wait 3", "click UICanvas/Popup/popup_new_money/root/btn_close", "wait 1");
            return folder;
        }

        /// <summary>
        /// Quits, as the player does, and starts again on the same folder.
        /// </summary>
        public static void Restart(string folder)
        {
            Player.Quit();
            Start(folder);
        }

        public static void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Host.Program.Execute(command);
            }
        }

        /// <summary>
        /// What the action writes to standard output (the log).
        /// </summary>
        public static string Captured(Action act)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { act(); } finally { Console.SetOut(old); }
            return sw.ToString();
        }

        public static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        public static T Find<T>(string name) where T : Component
        {
            var go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }

        /// <summary>
        /// The main window's balance label.
        /// </summary>
        public const string Money = "UICanvas/Content/window_game_main/root/top_anchor/top/withdrawal/btn_withdrawal/txt_money";

        public static string Text(string name)
        {
            return Find<TMPro.TMP_Text>(name)?.text;
        }

        private static void ClearStatics()
        {
            var game = typeof(GameController).Assembly;
            foreach (var type in game.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters))
            {
                foreach (var singleton in new[] { typeof(SYROTO.GSingleton<>), typeof(LanvaTec.JSingleton<>) })
                {
                    singleton.MakeGenericType(type).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
                }
            }
            SetStatic(typeof(Vendor), "_instance", null);
            SetStatic(typeof(GameController), "_instance", null);
            SetStatic(typeof(PopupBase), "_openCount", 0);
            SetStatic(typeof(LanvaTec.GalroZa), "_initOnce", false);
        }

        private static void SetStatic(Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }
    }
}
