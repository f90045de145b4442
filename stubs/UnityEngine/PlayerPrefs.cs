// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/values kept in $UNITY_PREFS_DIR/PlayerPrefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // File: one entry a line, "type<TAB>base64(key)<TAB>base64(value)", type i, f or s, UTF-8.
    // The folder is $UNITY_PREFS_DIR, or "prefs" under the current directory. The file is read on first use
    // and rewritten whole on every Set, Delete and Save. A value read as another type gives the default, as in Unity.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly object gate = new object();
        static Dictionary<string, KeyValuePair<char, string>> entries;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string raw;
            int v;
            return TryGet(key, 'i', out raw) && int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string raw;
            float v;
            return TryGet(key, 'f', out raw) && float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string raw;
            return TryGet(key, 's', out raw) ? raw : defaultValue;
        }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static void Save()
        {
            lock (gate) { Entries(); Write(); }
        }

        // Drops what is in memory, so the next call reads the file again (a restart, in tests).
        public static void Reload()
        {
            lock (gate) entries = null;
        }

        static bool TryGet(string key, char type, out string raw)
        {
            lock (gate)
            {
                KeyValuePair<char, string> e;
                if (Entries().TryGetValue(key, out e) && e.Key == type) { raw = e.Value; return true; }
                raw = null;
                return false;
            }
        }

        static void Set(string key, char type, string raw)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (gate)
            {
                Entries()[key] = new KeyValuePair<char, string>(type, raw);
                // Every Set is written to disk at once, whereas Unity keeps changes in memory
                // until Save or a normal quit.
                Write();
            }
        }

        static string FilePath()
        {
            string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "prefs");
            return Path.Combine(dir, FileName);
        }

        static Dictionary<string, KeyValuePair<char, string>> Entries()
        {
            if (entries != null) return entries;
            var loaded = new Dictionary<string, KeyValuePair<char, string>>();
            string path = FilePath();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3 || parts[0].Length != 1 || "ifs".IndexOf(parts[0][0]) < 0) continue;
                    try { loaded[Decode(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Decode(parts[2])); }
                    catch (FormatException) { }
                }
            }
            entries = loaded;
            return entries;
        }

        static void Write()
        {
            string path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var sb = new StringBuilder();
            foreach (var e in entries)
                sb.Append(e.Value.Key).Append('\t').Append(Encode(e.Key)).Append('\t').Append(Encode(e.Value.Value)).Append('\n');
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            File.Move(tmp, path, true);
        }

        static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
        static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
    }
}
