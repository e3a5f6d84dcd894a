// Stand-in for UnityEngine.PlayerPrefs: ints and strings kept in prefs.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.json"); }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    string file = FilePath;
                    if (File.Exists(file))
                    {
                        try
                        {
                            store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file));
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message);
                        }
                    }
                    store ??= new Store();
                    store.ints ??= new Dictionary<string, int>();
                    store.strings ??= new Dictionary<string, string>();
                }
                return store;
            }
        }

        internal static void ResetCache()
        {
            lock (gate)
            {
                store = null;
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save()
        {
            lock (gate)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Remove(key);
                Data.ints[key] = value;
                // Every set writes the whole file at once; Unity keeps changes in memory until
                // Save is called or the application quits.
                Save();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Remove(key);
                Data.strings[key] = value ?? "";
                Save();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate)
            {
                return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate)
            {
                return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
            }
        }
    }
}
