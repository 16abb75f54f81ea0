// The host: plays the Unity player's part. It starts the stand-in player, creates the scene's first
// object (BootLoader and the game's start), runs the frames and reads typed commands from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            var dataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "appdata");
            // --offline takes the network away before the first frame, as `offline on` does later.
            Application.Offline = args.Length > 1 && args[1] == "--offline";
            Start(dataPath);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Execute(line))
                {
                    return 0;
                }
            }
            Player.Quit();
            return 0;
        }

        /// <summary>
        /// Starts the player on an app-data folder and creates the scene's first object.
        /// </summary>
        public static void Start(string dataPath)
        {
            Player.Start(dataPath);
            var main = new GameObject("Main");
            main.AddComponent<Game.BootLoader>();
            main.AddComponent<Game.GameStart>();
            Player.Run(1f);
        }

        /// <summary>
        /// Runs one typed command; false after quit.
        /// </summary>
        public static bool Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "touch":
                    Input.SetTouch(new Vector2(Number(words[1]), Number(words[2])), Input.touchCount > 0 ? TouchPhase.Moved : TouchPhase.Began);
                    Player.Step();
                    break;
                case "release":
                    Input.ClearTouch();
                    Player.Run(0.05f);
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "wait":
                    Player.Run(Number(words[1]));
                    break;
                case "option":
                    Option(words.Skip(1).ToArray());
                    break;
                case "offline":
                    Application.Offline = words.Length > 1 && words[1] == "on";
                    break;
                case "dump":
                    Console.Write(Dump());
                    break;
                case "quit":
                    Player.Quit();
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        private static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Presses and releases a UI object, found by name or path, through the EventSystem.
        /// </summary>
        private static void Click(string name)
        {
            var go = Topmost(name);
            if (go == null)
            {
                Console.WriteLine("not found: " + name);
                return;
            }
            Input.SetTouch(EventSystem.ScreenPointOf(go), TouchPhase.Began);
            Player.Step();
            Input.ClearTouch();
            Player.Run(0.05f);
        }

        /// <summary>
        /// The active object drawn last (on top) whose name or path ends with NAME.
        /// </summary>
        private static GameObject Topmost(string name)
        {
            GameObject found = null;
            void Visit(Transform t, string path)
            {
                if (!t.gameObject.activeSelf)
                {
                    return;
                }
                path = path + "/" + t.name;
                if (path.EndsWith("/" + name))
                {
                    found = t.gameObject;
                }
                for (int i = 0; i < t.childCount; i++)
                {
                    Visit(t.GetChild(i), path);
                }
            }
            foreach (var root in GameObject.Roots)
            {
                Visit(root.transform, "");
            }
            return found;
        }

        private static void Option(string[] args)
        {
            var registry = SRF.Service.SRServiceManager.GetService<SRDebugger.Internal.InternalOptionsRegistry>();
            if (args.Length == 0)
            {
                foreach (var option in registry.Options)
                {
                    Console.WriteLine("option: " + option.Name);
                }
                return;
            }
            var value = args.Length > 1 ? string.Join(" ", args.Skip(1)) : null;
            try
            {
                Console.WriteLine("option " + args[0] + ": " + registry.Invoke(args[0], value));
            }
            catch (Exception e)
            {
                // Reported and the session goes on, as the player does with a script's exception.
                Console.WriteLine("Exception: " + (e.InnerException ?? e).Message);
            }
            Player.Run(0.05f);
        }

        /// <summary>
        /// The active tree: each object's name, position, text and sprite name.
        /// </summary>
        private static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var root in GameObject.Roots)
            {
                Dump(root.transform, 0, sb);
            }
            return sb.ToString();
        }

        private static void Dump(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            var p = t.position;
            sb.Append(' ', depth * 2).Append(t.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0},{1:0})", p.x, p.y));
            var text = t.GetComponent<TMPro.TMP_Text>();
            if (text != null)
            {
                sb.Append(" \"").Append(text.text).Append('"');
            }
            var image = t.GetComponent<UnityEngine.UI.Image>();
            if (image != null && image.sprite != null)
            {
                sb.Append(" [").Append(image.sprite.name).Append(']');
            }
            sb.AppendLine();
            for (int i = 0; i < t.childCount; i++)
            {
                Dump(t.GetChild(i), depth + 1, sb);
            }
        }
    }
}
