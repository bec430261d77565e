// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): kept in a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // File: one "type<TAB>key<TAB>value" line per key (type i, f or s; backslash escapes).
    // Path: Engine.SetPrefsPath, else the environment variable UNITY_PLAYERPREFS, else
    // playerprefs.txt beside the program. Loaded on first use; Save writes the file.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string pathOverride;

        internal static void SetPath(string path) { pathOverride = path; data = null; }
        internal static void DropCache() { data = null; }

        public static string FilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(pathOverride)) return pathOverride;
                var env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
            }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null) Load();
                return data;
            }
        }

        static void Load()
        {
            data = new Dictionary<string, object>();
            var path = FilePath;
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                var key = Unescape(parts[1]);
                var value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i": data[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "f": data[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "s": data[key] = value; break;
                }
            }
        }

        /// <summary>
        /// Unity also writes preferences when the application quits, but this class writes the file
        /// only here, so changes that no Save follows stay in memory.
        /// </summary>
        public static void Save()
        {
            var d = Data;
            var keys = new List<string>(d.Keys);
            keys.Sort(StringComparer.Ordinal);
            var sb = new StringBuilder();
            foreach (var k in keys)
            {
                var v = d[k];
                string type = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(k)).Append('\t').Append(Escape(text)).Append('\n');
            }
            var path = FilePath;
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetFloat(string key, float value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.Remove(key); }
        public static void DeleteAll() { Data.Clear(); }
    }
}
