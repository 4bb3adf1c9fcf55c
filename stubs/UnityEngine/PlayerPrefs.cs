// Part of the stand-in for the Unity engine: PlayerPrefs kept in the file named by GAME_PREFS.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string path;
        private static bool changed;

        static PlayerPrefs()
        {
            Load();
        }

        // Each line of the file is a JSON array: type (i, f or s), key, value.
        internal static void Load()
        {
            values = new Dictionary<string, object>();
            changed = false;
            path = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "game.prefs";
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Length == 0)
                    continue;
                string[] e = JsonSerializer.Deserialize<string[]>(line);
                if (e[0] == "i")
                    values[e[1]] = int.Parse(e[2], CultureInfo.InvariantCulture);
                else if (e[0] == "f")
                    values[e[1]] = float.Parse(e[2], CultureInfo.InvariantCulture);
                else
                    values[e[1]] = e[2];
            }
        }

        /// <summary>
        /// Engine.Frame calls this after each frame, so changes reach the file without a call to
        /// Save, unlike Unity, which writes preferences on Save or on quit.
        /// </summary>
        internal static void Flush()
        {
            if (changed)
                Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(JsonSerializer.Serialize(new[] { type, pair.Key, text }));
            }
            File.WriteAllLines(path, lines);
            changed = false;
        }

        private static void Set(string key, object value)
        {
            values[key] = value;
            changed = true;
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void DeleteAll()
        {
            values.Clear();
            changed = true;
        }
    }
}
