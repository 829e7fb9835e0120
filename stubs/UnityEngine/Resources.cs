// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): prefabs and assets by path from the list that the
// start registers (in place of the editor's asset files), text files from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps PlayerPrefs in the registry or a preferences file, depending on the platform;
    /// here every value is text in one file of key, tab, value lines, with backslash, tab and line
    /// breaks escaped so each pair stays on one line.
    /// </summary>
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        /// <summary>
        /// Unity gives the file's raw bytes; here the text is encoded back to UTF-8, so a binary
        /// .bytes file that was read as text does not come back unchanged.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> registered = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

        internal static void Reset() { registered.Clear(); loaded.Clear(); }

        /// <summary>Registers an asset by its path under Resources; it is built the first time it is loaded.</summary>
        public static void Register(string path, Func<Object> build) { registered[path] = build; loaded.Remove(path); }

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        static Object Get(string path)
        {
            Object o;
            if (loaded.TryGetValue(path, out o) && o) return o;
            Func<Object> build;
            if (registered.TryGetValue(path, out build)) o = Engine.BuildAsset(build);
            else
            {
                string file = textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
                if (file == null) return null;
                o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            loaded[path] = o;
            return o;
        }

        static Object As(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            GameObject g = o as GameObject;
            if (g != null && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }

        public static Object Load(string path) { return Get(path); }
        public static Object Load(string path, Type systemTypeInstance) { return As(Get(path), systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)As(Get(path), typeof(T)); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.TrimEnd('/') + "/";
            List<string> paths = registered.Keys.Where(k => k.StartsWith(prefix)).ToList();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    if (textExtensions.Contains(Path.GetExtension(f)))
                        paths.Add(Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'));
            return paths.Distinct().OrderBy(p => p, StringComparer.Ordinal).Select(p => As(Get(p), systemTypeInstance)).Where(o => o != null).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        /// <summary>
        /// Unity frees assets that are no longer referenced; here nothing is unloaded and the
        /// operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    /// <summary>Stand-in for UnityEngine.PlayerPrefs: a real store kept in a file under Application.persistentDataPath,
    /// saved on Save() and when the application pauses or quits.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        internal static void Reset() { values = null; }
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            if (values == null) return;
            File.WriteAllLines(FilePath, values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
    }
}
