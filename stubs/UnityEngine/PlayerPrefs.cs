// Stand-in for the Unity engine, written for this build: PlayerPrefs kept in a JSON file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every key in one JSON file under persistentDataPath, tagged with its kind. Each
    /// SetString, SetInt or SetFloat rewrites the whole file at once, while Unity holds changes in
    /// memory until Save or quit.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Entry { public string Kind; public string Value; }
        static readonly object s_Lock = new object();
        static Dictionary<string, Entry> s_Data;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, Entry> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, Entry>();
                try
                {
                    if (File.Exists(FilePath))
                        s_Data = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, Entry>();
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return s_Data;
            }
        }

        internal static void Reload() { lock (s_Lock) s_Data = null; }

        static void Set(string key, string kind, string value)
        {
            lock (s_Lock) { Data[key] = new Entry { Kind = kind, Value = value }; Save(); }
        }
        static string Get(string key, string kind)
        {
            lock (s_Lock) return Data.TryGetValue(key, out Entry e) && e.Kind == kind ? e.Value : null;
        }

        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static bool HasKey(string key) { lock (s_Lock) return Data.ContainsKey(key); }
        public static void Save()
        {
            lock (s_Lock)
            {
                try { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented)); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
            }
        }
    }
}
