// Stand-in for the network and file reads under WWW and UnityWebRequest (Unity engine): files are read from disk; an http(s) address is answered from the folder named by GAME_WEB_ROOT, at <root>/<host>/<path>. No real network access.
using System;
using System.IO;

namespace UnityEngine.StandIn
{
    internal sealed class WebResult
    {
        public byte[] data;
        public string error;      // null on success
        public string folder;     // a folder address (an asset bundle here)
    }

    internal static class WebFetch
    {
        internal static WebResult Get(string url)
        {
            WebResult r = new WebResult();
            try { Read(url ?? "", r); }
            catch (Exception e) { r.data = null; r.error = e.Message; }
            return r;
        }

        static void Read(string url, WebResult r)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string root = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { r.error = "Malformed URL"; return; }
                string host = string.IsNullOrEmpty(root) ? null : Path.Combine(root, uri.Host);
                if (host == null || !Directory.Exists(host)) { r.error = "Cannot resolve destination host"; return; }
                string path = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
                string file = Path.GetFullPath(Path.Combine(host, path));
                if (Directory.Exists(file)) file = Path.Combine(file, "index.html");
                string hostFull = Path.GetFullPath(host).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (!file.StartsWith(hostFull, StringComparison.Ordinal) || !File.Exists(file)) { r.error = "404 Not Found"; return; }
                r.data = File.ReadAllBytes(file);
                return;
            }
            string local = LocalPath(url);
            if (Directory.Exists(local)) { r.folder = local; r.data = new byte[0]; return; }
            if (!File.Exists(local)) { r.error = "Couldn't open file " + local; return; }
            r.data = File.ReadAllBytes(local);
        }

        /// <summary>file://, jar:file:// (the part after "!/assets/" is under StreamingAssets, as in an APK) or a plain path.</summary>
        static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring("jar:file://".Length);
                int bang = rest.IndexOf("!/", StringComparison.Ordinal);
                if (bang < 0) return rest;
                string inner = rest.Substring(bang + 2);
                if (inner.StartsWith("assets/", StringComparison.Ordinal)) return Path.Combine(Application.streamingAssetsPath, inner.Substring("assets/".Length));
                return Path.Combine(rest.Substring(0, bang), inner);
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url.Substring("file://".Length);
            }
            return url;
        }
    }
}
