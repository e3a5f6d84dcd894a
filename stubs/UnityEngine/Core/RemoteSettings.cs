// Stand-in for Unity's RemoteSettings service: key/values from remote_settings.json under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        static Dictionary<string, JsonElement> values;

        public static event UpdatedEventHandler Updated;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, JsonElement>();
                    // Values come from a local file that is read once and kept until ResetCache;
                    // Unity fetches them from its remote settings service.
                    string file = Path.Combine(Application.persistentDataPath, "remote_settings.json");
                    if (File.Exists(file))
                    {
                        try
                        {
                            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                values[p.Name] = p.Value.Clone();
                            }
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("RemoteSettings: unreadable " + file + ": " + e.Message);
                        }
                    }
                }
                return values;
            }
        }

        internal static void RaiseUpdated()
        {
            UpdatedEventHandler handler = Updated;
            if (handler == null)
            {
                return;
            }
            foreach (UpdatedEventHandler h in handler.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ResetCache()
        {
            values = null;
            Updated = null;
        }

        static bool TryNumber(string key, out double number)
        {
            number = 0;
            if (!Values.TryGetValue(key, out JsonElement e))
            {
                return false;
            }
            if (e.ValueKind == JsonValueKind.Number)
            {
                number = e.GetDouble();
                return true;
            }
            return e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return TryNumber(key, out double n) ? (int)n : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return TryNumber(key, out double n) ? (float)n : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            if (!Values.TryGetValue(key, out JsonElement e))
            {
                return defaultValue;
            }
            switch (e.ValueKind)
            {
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    return e.GetDouble() != 0;
                case JsonValueKind.String:
                    return bool.TryParse(e.GetString(), out bool b) ? b : defaultValue;
                default:
                    return defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            if (!Values.TryGetValue(key, out JsonElement e))
            {
                return defaultValue;
            }
            return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
        }
    }
}
