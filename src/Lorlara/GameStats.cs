/*
 * Keeps one process-wide store of named int, float and string values that any code can set, add
 * to, read, test for or compare against a target. Every method reads or writes one shared
 * StatObject, created empty on first use by all members except SetStatObject. GetStatObject and
 * SetStatObject hand the whole store out or swap it in. Missing keys never throw: reads give a
 * default, Compare warns and gives 0, and writes add the key.
 */
using Lorlara;
using UnityEngine;

namespace Lorlara
{
    public static class GameStats
    {
        /// <summary>
        /// Shared by every caller; if SetStatObject stores null here, the next call to any other
        /// member replaces it with a fresh empty StatObject.
        /// </summary>
        static StatObject statistics;

        /// <summary>
        /// Logs only the int stats, one line per key as key and value separated by spaces.
        /// </summary>
        public static void LogAllInts()
        { 
            if (statistics == null) { statistics = new StatObject(); }

            foreach (var item in statistics.intStats)
            {
                Debug.Log(item.Key + "   " + item.Value);
            }
        }

        public static void Set(string key, int value)
        {
            if (statistics == null) { statistics = new StatObject(); }

            // Overwrites an existing key or adds a new one, so repeated Sets never throw on
            // duplicates.
            if (statistics.intStats.ContainsKey(key)) { statistics.intStats[key] = value; }
            else { statistics.intStats.Add(key, value); }
        }

        public static void Set(string key, float value)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.floatStats.ContainsKey(key)) { statistics.floatStats[key] = value; }
            else { statistics.floatStats.Add(key, value); }
        }

        public static void Set(string key, string value)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.stringStats.ContainsKey(key)) { statistics.stringStats[key] = value; }
            else { statistics.stringStats.Add(key, value); }
        }

        public static void Increment(string key, int value)
        {
            if (statistics == null) { statistics = new StatObject(); }

            // A missing key starts at the given amount, as if it were 0: Increment("x", 3) on an
            // empty store gives 3, and calling it again gives 6.
            if (statistics.intStats.ContainsKey(key)) { statistics.intStats[key] += value; }
            else { statistics.intStats.Add(key, value); }
        }

        public static void Increment(string key, float value)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.floatStats.ContainsKey(key)) { statistics.floatStats[key] += value; }
            else { statistics.floatStats.Add(key, value); }
        }

        public static int GetInt(string key)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.intStats.ContainsKey(key)) { return statistics.intStats[key]; }

            // A missing key reads as 0, the same as a stored 0; use ContainsInt to tell them
            // apart.
            return 0;
        }

        public static float GetFloat(string key)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.floatStats.ContainsKey(key)) { return statistics.floatStats[key]; }

            return 0;
        }

        public static string GetString(string key)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.stringStats.ContainsKey(key)) { return statistics.stringStats[key]; }

            return string.Empty;
        }

        public static bool ContainsInt(string key)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.intStats.ContainsKey(key)) { return true; }

            return false;
        }

        public static bool ContainsFloat(string key)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.floatStats.ContainsKey(key)) { return true; }

            return false;
        }

        public static bool ContainsString(string key)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.stringStats.ContainsKey(key)) { return true; }

            return false;
        }

        public static int Compare(string key, int target)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.intStats.ContainsKey(key))
            {
                // Returns target minus the stored value, so it is positive while the stat is below
                // target: stored 7, target 10 gives 3.
                return target - statistics.intStats[key];
            }
            else
            {
                Debug.LogWarning("Doesn't exist int key: " + key);
                // A missing key returns 0 as well, the same result as a stat that exactly equals
                // the target, with only the warning to tell them apart.
                return 0;
            }
        }

        public static float Compare(string key, float target)
        {
            if (statistics == null) { statistics = new StatObject(); }

            if (statistics.floatStats.ContainsKey(key))
            {
                return target - statistics.floatStats[key];
            }
            else
            {
                Debug.LogWarning("Doesn't exist float key: " + key);
                return 0;
            }
        }

        public static StatObject GetStatObject()
        {
            if (statistics == null) { statistics = new StatObject(); }
            // Returns the live store, so changes made through it are seen by every other GameStats
            // call.
            return statistics;
        }

        public static void SetStatObject(StatObject newObject)
        {
            statistics = newObject;
        }
    }
}
