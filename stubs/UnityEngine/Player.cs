// Stand-in for the Unity player loop (driven by the host): fixed 1/60 s frames, posted actions, systems, scripts, coroutines.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60f;

        private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        private static readonly List<(int order, Action tick)> _systems = new List<(int, Action)>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static bool _started;
        private static List<MethodInfo> _initMethods;

        // Raised by Reset after all objects are gone, so stand-ins can clear their own state.
        public static event Action Resetting;

        public static void Start(string persistentDataPath)
        {
            Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Reload();
            Time.ResetClock();
            if (_started)
            {
                return;
            }
            _started = true;
            if (_initMethods == null)
            {
                _initMethods = FindInitMethods();
            }
            foreach (MethodInfo m in _initMethods)
            {
                try
                {
                    m.Invoke(null, null);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException);
                }
            }
        }

        // [RuntimeInitializeOnLoadMethod] statics of the loaded assemblies, earlier load types first.
        private static List<MethodInfo> FindInitMethods()
        {
            var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            foreach (Assembly asm in Assemblies())
            {
                foreach (Type t in Types(asm))
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && m.GetParameters().Length == 0)
                        {
                            methods.Add((attr.loadType, m));
                        }
                    }
                }
            }
            methods.Sort((a, b) => Rank(a.Item1).CompareTo(Rank(b.Item1)));
            return methods.ConvertAll(x => x.Item2);
        }

        private static bool IsSystem(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("netstandard") || n.StartsWith("xunit") || n == "mscorlib";

        // The loaded project assemblies, after loading everything they reference (so Game is found before first use).
        internal static List<Assembly> Assemblies()
        {
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var result = new List<Assembly>();
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                string n = a.GetName().Name;
                if (a.IsDynamic || IsSystem(n) || !seen.Add(n))
                {
                    continue;
                }
                result.Add(a);
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (!IsSystem(r.Name) && !seen.Contains(r.Name))
                    {
                        try
                        {
                            queue.Enqueue(Assembly.Load(r));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return result;
        }

        internal static Type[] Types(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return Array.FindAll(ex.Types, t => t != null);
            }
        }

        private static int Rank(RuntimeInitializeLoadType t) => t switch
        {
            RuntimeInitializeLoadType.SubsystemRegistration => 0,
            RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
            RuntimeInitializeLoadType.BeforeSplashScreen => 2,
            RuntimeInitializeLoadType.BeforeSceneLoad => 3,
            _ => 4
        };

        // Adds a system ticked each frame: order < 0 before scripts' Update, >= 0 after LateUpdate.
        public static void Register(int order, Action tick)
        {
            foreach (var s in _systems)
            {
                if (s.order == order && s.tick == tick)
                {
                    return;
                }
            }
            int i = _systems.FindLastIndex(s => s.order <= order);
            _systems.Insert(i + 1, (order, tick));
        }

        // Runs the action at the start of the next frame; safe from any thread.
        public static void Post(Action action) => _posted.Enqueue(action);

        public static void Step()
        {
            Time.Advance();
            int n = _posted.Count;
            for (int i = 0; i < n && _posted.TryDequeue(out Action a); i++)
            {
                Safe(a);
            }
            var systems = _systems.ToArray();
            foreach (var s in systems)
            {
                if (s.order < 0)
                {
                    Safe(s.tick);
                }
            }
            Behaviour[] live = Behaviour.Live.ToArray();
            foreach (Behaviour b in live)
            {
                if (!b._started && b.isActiveAndEnabled)
                {
                    b._started = true;
                    Behaviour.Call(b, "Start");
                }
            }
            ForEachStarted(live, "Update");
            Coroutine.RunFrame();
            ForEachStarted(live, "LateUpdate");
            foreach (var s in systems)
            {
                if (s.order >= 0)
                {
                    Safe(s.tick);
                }
            }
            FlushDestroy();
        }

        private static void ForEachStarted(Behaviour[] live, string method)
        {
            foreach (Behaviour b in live)
            {
                if (b._started && b.isActiveAndEnabled)
                {
                    MethodInfo m = Behaviour.FindMethod(b.GetType(), method, false);
                    if (m != null)
                    {
                        Behaviour.Invoke(b, m, null);
                    }
                }
            }
        }

        internal static void FlushDestroy()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in list)
                {
                    Object.DestroyImmediate(o);
                }
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            Application.OnQuit();
            PlayerPrefs.Save();
        }

        private static void Broadcast(string method)
        {
            foreach (Behaviour b in Behaviour.Live.ToArray())
            {
                if (b is MonoBehaviour && !b._destroyed)
                {
                    Behaviour.Call(b, method);
                }
            }
        }

        // Destroys every object and clears loop state; registered systems stay.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go._destroyed && go.transform.parent is null)
                {
                    Object.DestroyImmediate(go);
                }
            }
            foreach (GameObject go in GameObject.All.ToArray())
            {
                Object.DestroyImmediate(go);
            }
            GameObject.All.Clear();
            Behaviour.Live.Clear();
            Coroutine.Running.Clear();
            PendingDestroy.Clear();
            while (_posted.TryDequeue(out _))
            {
            }
            Resources.ClearCache();
            Time.ResetClock();
            _started = false;
            Resetting?.Invoke();
        }

        private static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    public static class Time
    {
        private static double _time;
        private static double _realtime;

        /// <summary>
        /// deltaTime is always FrameTime times timeScale, for example 1/60 s at scale 1 or 1/120 s
        /// at scale 0.5, whereas Unity measures how long the last frame really took.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float time => (float)_time;
        public static double timeAsDouble => _time;
        /// <summary>
        /// Derived from the frame count alone (frame 120 gives 2.0 s) rather than from the wall
        /// clock that Unity reads, so it advances exactly 1/60 s per Step however fast the host
        /// runs.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => _realtime;

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Player.FrameTime * timeScale;
            _time += timeScale / 60.0;
            _realtime = frameCount / 60.0;
        }

        internal static void ResetClock()
        {
            _time = 0;
            _realtime = 0;
            frameCount = 0;
            deltaTime = 0;
            timeScale = 1;
        }
    }
}
