// Stand-in for Unity's PlayerPrefs: a JSON file "PlayerPrefs.json" in Application.persistentDataPath, written by Save() and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string from;
        static Dictionary<string, object> d;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> D
        {
            get
            {
                if (from != File)
                {
                    from = File;
                    d = System.IO.File.Exists(from) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(from), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : null;
                    d ??= new Dictionary<string, object>();
                }
                return d;
            }
        }

        internal static void Forget() => from = null;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static void SetInt(string key, int value) => D[key] = (long)value;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => D[key] = value;
        public static void Save()
        {
            var f = File;
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            System.IO.File.WriteAllText(f, JsonConvert.SerializeObject(D, Formatting.Indented));
        }
    }
}
