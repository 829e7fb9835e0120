// Stand-in for UnityEngine.Networking.UnityWebRequest and DownloadHandler (Unity engine): answered when sent, from a file or from the GAME_WEB_ROOT folder for an http(s) address; a missing file or host is a network error.
using System;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];

        public byte[] data { get { return bytes; } }
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() }; }

        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }

        public AsyncOperation Send() { return SendWebRequest(); }

        /// <summary>
        /// The request completes inside this call, unlike Unity, which sends in the background. The
        /// method field is never read, so url is fetched the same way whatever method holds.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            WebResult r = WebFetch.Get(url);
            error = r.error;
            isNetworkError = r.error != null;
            if (downloadHandler != null) downloadHandler.bytes = r.data ?? new byte[0];
            isDone = true;
            op.Finish();
            return op;
        }

        public void Dispose() { }
    }
}
