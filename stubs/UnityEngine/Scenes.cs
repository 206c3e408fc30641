// Stand-in for Unity's SceneManager: scenes are host-registered builders; loading destroys the scene objects and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() =>
            Engine.gos.Where(g => !g.destroyed && g.transform.parent == null && !g.asset && !g.ddol).ToArray();
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene();

        public static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' couldn't be loaded: no builder registered"); return; }
            foreach (var g in GetActiveScene().GetRootGameObjects()) Engine.Kill(g);
            Engine.Build(build);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            // Only records the name for the engine; unlike Unity's, the returned AsyncOperation
            // has no progress, isDone or completed.
            Engine.pendingScene = name;
            return new AsyncOperation();
        }
    }
}
