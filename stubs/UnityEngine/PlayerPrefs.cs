// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): kept in memory, written by Save to a JSON
// file that the host names, and read back when the program starts.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store store = new Store();
        private static string path;

        internal static void Load(string file)
        {
            path = file;
            store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
        }

        public static bool HasKey(string key)
        {
            return store.ints.ContainsKey(key) || store.strings.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return store.ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static string GetString(string key)
        {
            return store.strings.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            store.strings.Remove(key);
            store.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            store.ints.Remove(key);
            store.strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            store.ints.Remove(key);
            store.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            // Until Load has named a file, Save writes nothing, whereas Unity always writes to its
            // platform store.
            if (path != null)
            {
                File.WriteAllText(path, JsonConvert.SerializeObject(store));
            }
        }
    }
}
