// Stand-in for UnityEngine's PlayerPrefs: typed key/values kept in PlayerPrefs.json under
// Application.persistentDataPath, written on every Set.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is stored with its kind in front: "i:", "f:" or "s:".
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, "i:", out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, "f:", out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:", out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        private static bool Get(string key, string kind, out string value)
        {
            value = null;
            if (!Values.TryGetValue(key, out string stored) || !stored.StartsWith(kind))
                return false;
            value = stored.Substring(kind.Length);
            return true;
        }

        private static void Set(string key, string stored)
        {
            Values[key] = stored;
            // Every Set rewrites the whole file here; Unity writes to disk only on
            // PlayerPrefs.Save or on quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
