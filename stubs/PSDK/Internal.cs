// Stand-in for the publisher SDK's internal helpers (PSDK): a plain stand-in with a small JSON reader (objects as Dictionary<string, object>, arrays as List<object>, integers as long, other numbers as double), file and log helpers, and Android permissions (none here: every permission counts as held).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public static class Json
    {
        /// <summary>Reads a JSON text; null when it is not valid JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            int i = 0;
            try
            {
                object value = Value(json, ref i);
                Space(json, ref i);
                return i == json.Length ? value : null;
            }
            catch (FormatException) { return null; }
            catch (IndexOutOfRangeException) { return null; }
        }

        static void Space(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static object Value(string s, ref int i)
        {
            Space(s, ref i);
            char c = s[i];
            if (c == '{')
            {
                Dictionary<string, object> obj = new Dictionary<string, object>();
                i++; Space(s, ref i);
                if (s[i] == '}') { i++; return obj; }
                while (true)
                {
                    Space(s, ref i);
                    if (s[i] != '"') throw new FormatException();
                    string key = Str(s, ref i);
                    Space(s, ref i);
                    if (s[i++] != ':') throw new FormatException();
                    obj[key] = Value(s, ref i);
                    Space(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    if (s[i++] == '}') return obj;
                    throw new FormatException();
                }
            }
            if (c == '[')
            {
                List<object> list = new List<object>();
                i++; Space(s, ref i);
                if (s[i] == ']') { i++; return list; }
                while (true)
                {
                    list.Add(Value(s, ref i));
                    Space(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    if (s[i++] == ']') return list;
                    throw new FormatException();
                }
            }
            if (c == '"') return Str(s, ref i);
            if (Word(s, ref i, "true")) return true;
            if (Word(s, ref i, "false")) return false;
            if (Word(s, ref i, "null")) return null;
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            string n = s.Substring(start, i - start);
            long l;
            if (long.TryParse(n, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            return double.Parse(n, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        static bool Word(string s, ref int i, string w)
        {
            if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
            i += w.Length;
            return true;
        }

        static string Str(string s, ref int i)
        {
            StringBuilder b = new StringBuilder();
            i++;
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { b.Append(c); continue; }
                c = s[i++];
                switch (c)
                {
                    case 'n': b.Append('\n'); break;
                    case 't': b.Append('\t'); break;
                    case 'r': b.Append('\r'); break;
                    case 'b': b.Append('\b'); break;
                    case 'f': b.Append('\f'); break;
                    case 'u': b.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                    default: b.Append(c); break;
                }
            }
            i++;
            return b.ToString();
        }
    }

    public static class PsdkUtils
    {
        public static void NativeLog(string message) { Debug.Log("PSDK native: " + message); }

        /// <summary>The text of a file under StreamingAssets, or null when there is none.</summary>
        public static string ReadStreamingAssetsFile(string fileName)
        {
            string path = Path.Combine(Application.streamingAssetsPath, fileName);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }

    public class AndroidPermissionsWrapper
    {
        public static AndroidPermissionsWrapper Instance = new AndroidPermissionsWrapper();

        public bool CheckSelfPermission(string permission) { return true; }
    }
}
