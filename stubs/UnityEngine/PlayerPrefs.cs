// Stand-in for Unity's PlayerPrefs: in memory; Save writes them to the file a host names (as a device keeps them).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Saved
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Saved prefs = new Saved();
        static string file;

        /// <summary>
        /// Unity has no Load; here it reads prefs from the named JSON file, and until a file is
        /// named, Save writes nothing.
        /// </summary>
        public static void Load(string path)
        {
            file = path;
            prefs = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(path)) : new Saved();
        }

        public static void Save()
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key, int defaultValue = 0) { return prefs.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return prefs.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return prefs.ints.ContainsKey(key) || prefs.strings.ContainsKey(key); }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            prefs.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            prefs.strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            prefs.ints.Remove(key);
            prefs.strings.Remove(key);
        }
    }
}
