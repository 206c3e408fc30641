// Stand-in for Unity's Resources: a ScriptableObject type loads from Resources/<name>.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var o) && o) return o;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Any type not derived from ScriptableObject gives null here, whereas Unity also loads
            // prefabs, textures and other assets.
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || !File.Exists(file)) return null;
            var so = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
            so.name = Path.GetFileName(path);
            return loaded[(path, type)] = so;
        }

        internal static void Forget()
        {
            foreach (var o in loaded.Values) o.destroyed = true;
            loaded.Clear();
        }
    }
}
