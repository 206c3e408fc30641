// Stand-in for Unity's SceneManager: scenes are host-registered builders; loading destroys the scene objects and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
        public GameObject[] GetRootGameObjects() =>
            Engine.gos.Where(g => !g.destroyed && g.transform.parent == null && !g.asset && !g.ddol).ToArray();
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string current;

        public static void RegisterScene(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = current };

        public static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' couldn't be loaded: no builder registered"); return; }
            foreach (var g in GetActiveScene().GetRootGameObjects()) Engine.Kill(g);
            current = name;
            Engine.Build(build);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            Engine.pendingScene = name;
            return new AsyncOperation();
        }
    }
}
