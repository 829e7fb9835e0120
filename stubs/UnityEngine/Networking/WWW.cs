// Stand-in for UnityEngine.WWW (Unity engine): a request answered at once from a file, or from the GAME_WEB_ROOT folder for an http(s) address; a missing file or host gives an error string.
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly WebResult result;
        Texture2D tex;
        AssetBundle bundle;

        public WWW(string url)
        {
            result = WebFetch.Get(url);
        }

        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>null when the request succeeded.</summary>
        public string error { get { return result.error; } }
        public byte[] bytes { get { return result.data ?? new byte[0]; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>The bytes as an image; bytes that are no PNG or JPEG give Unity's 8x8 stand-in picture.</summary>
        public Texture2D texture
        {
            get
            {
                if (tex != null || result.error != null) return tex;
                tex = new Texture2D(8, 8);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>A bundle is a folder of files here.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && result.folder != null) bundle = AssetBundle.LoadFromFile(result.folder);
                return bundle;
            }
        }
    }
}
