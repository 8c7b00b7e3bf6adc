// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): typed keys kept in Application.persistentDataPath/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // each value is stored as "i:123", "f:1.5" or "s:text"
        static Dictionary<string, string> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Prefs
        {
            get
            {
                var file = FilePath;
                if (prefs == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(file)) prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? prefs;
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message); }
                }
                return prefs;
            }
        }
        static string Get(string key, char type) => Prefs.TryGetValue(key, out var v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
        /// <summary>
        /// Every set and every delete writes the file at once, whereas Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { Prefs[key] = type + ":" + value; Save(); }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
        }
    }
}
