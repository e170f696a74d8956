// Stand-in for Unity's PlayerPrefs: kept in a JSON file in the persistent folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string s_file;
        static Dictionary<string, string> s_values;

        // Each value is stored with a type letter ("i", "f" or "s") in front, as a key holds one type.
        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != s_file)
                {
                    s_file = file;
                    s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        static string Get(string type, string key)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(1) : null;
        }

        static void Set(string type, string key, string value)
        {
            Values[key] = type + value;
            // Every set writes the whole file straight away in this stub, while Unity keeps
            // changes in memory until PlayerPrefs.Save is called or the application quits.
            File.WriteAllText(s_file, JsonSerializer.Serialize(s_values));
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get("s", key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set("s", key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get("i", key);
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            Set("i", key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get("f", key);
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set("f", key, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
