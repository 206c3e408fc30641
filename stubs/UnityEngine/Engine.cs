// Stand-in for Unity's player loop and messaging (host-only Engine), plus Time, Application, Debug, Screen and Random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int nextId, building;
        internal static List<GameObject> gos = new List<GameObject>(), built = new List<GameObject>();
        internal static List<Component> comps = new List<Component>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static string pendingScene;
        static double fixedAcc;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        public static bool QuitRequested { get; internal set; }

        public static void MakeAsset(GameObject root)
        {
            root.transform.Attach(null);
            root.asset = true;
        }

        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            var list = built.ToList();
            built.Clear();
            Wake(list);
        }

        internal static void Refresh(GameObject g)
        {
            var l = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            if (building > 0) built.AddRange(l);
            else if (!g.Asset) Wake(l);
        }

        internal static void Wake(List<GameObject> list)
        {
            var bs = list.Distinct().Where(g => !g.destroyed && !g.Asset).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (var b in bs)
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy && !b.gameObject.Asset) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in bs) b.Sync();
        }

        internal static bool Send(Component c, string name, object arg = null)
        {
            if (c.destroyed) return false;
            int n = arg == null ? 0 : 1;
            var key = (c.GetType(), name, n);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
                methods[key] = m;
            }
            if (m == null) return false;
            try { m.Invoke(c, n == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Kill(Object o)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it and logs an
            // error.
            if (o == null || o.dying || o is Transform) return;
            o.dying = true;
            var cs = o is GameObject g ? g.GetComponentsInChildren<Component>(true).ToList() : o is Component c ? new List<Component> { c } : new List<Component>();
            foreach (var c2 in cs) c2.dying = true;
            foreach (var b in cs.OfType<Behaviour>()) b.Sync();
            foreach (var b in cs.OfType<Behaviour>()) if (b.awoken) Send(b, "OnDestroy");
            foreach (var c2 in cs)
            {
                c2.destroyed = true;
                if (c2 is Transform t) t.gameObject.destroyed = true;
                else c2.gameObject.components.Remove(c2);
            }
            (o as GameObject)?.transform.Attach(null);
            o.destroyed = true;
        }

        static void Phase(string name, bool start = false)
        {
            foreach (var c in comps.ToArray())
                if (c is Behaviour b && b.on && !b.destroyed)
                {
                    if (start) { if (!b.started) { b.started = true; Send(b, "Start"); } }
                    else if (b.started) Send(b, name);
                }
        }

        public static void RunFrame()
        {
            Input.BeginFrame();
            // Each frame here lasts a fixed 1/60 s of unscaled time, whatever time really passed;
            // Unity measures the real time between frames.
            Time.unscaledDeltaTime = 1f / 60;
            float dt = Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += dt;
            Phase("Start", true);
            fixedAcc += dt;
            while (Time.fixedDeltaTime > 0 && fixedAcc >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Phase("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = dt;
            Phase("Start", true);
            Phase("Update");
            Phase("LateUpdate");
            for (int i = 0; i < 10 && toDestroy.Count > 0; i++)
            {
                var l = toDestroy.ToList();
                toDestroy.Clear();
                l.ForEach(Kill);
            }
            gos.RemoveAll(x => x.destroyed);
            comps.RemoveAll(x => x.destroyed);
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                SceneManagement.SceneManager.LoadScene(s);
            }
        }

        public static void Reset()
        {
            building = 0;
            foreach (var g in gos.ToList()) if (!g.destroyed && !g.Asset && g.transform.parent == null) Kill(g);
            gos.Clear(); comps.Clear(); built.Clear(); toDestroy.Clear();
            pendingScene = null;
            fixedAcc = 0;
            Physics.touching.Clear();
            Input.Clear();
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            QuitRequested = false;
            Random.InitState(0);
            Resources.Forget();
            PlayerPrefs.Forget();
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time, timeScale = 1, fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        static string path;
        public static bool isPlaying => true;
        public static string persistentDataPath { get => path ?? Directory.GetCurrentDirectory(); set => path = value; }
        /// <summary>
        /// Only prints the address to the console; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open url " + url);
        /// <summary>
        /// Sends OnApplicationQuit and saves prefs, then only raises QuitRequested for the host to
        /// act on; Unity ends the player instead.
        /// </summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            foreach (var b in Engine.comps.OfType<MonoBehaviour>().ToList()) if (b.awoken && !b.gameObject.Asset) Engine.Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) =>
            Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
        /// <summary>
        /// Does nothing here; in the Unity editor it pauses play.
        /// </summary>
        public static void Break() { }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Random
    {
        static System.Random r = new System.Random(0);
        public static void InitState(int seed) => r = new System.Random(seed);
        /// <summary>
        /// Always below 1 here, while Unity's Random.value can also return 1.
        /// </summary>
        public static float value => (float)r.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : r.Next(min, max);
        public static Vector3 onUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f); return v.normalized; }
        }
    }
}
