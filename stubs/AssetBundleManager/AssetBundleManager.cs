// Stand-in for Unity's AssetBundle Manager (namespace AssetBundles): a plain stand-in that loads each bundle from a folder of files (<source>/<platform>/<name> or <source>/<name>) with AssetBundle.LoadFromFileAsync; an http source is answered from the folder that GAME_WEB_ROOT names, and a bundle that cannot be found fails and raises OnDownloadFailed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Holds only the bundle; the real manager's LoadedAssetBundle also keeps a reference count
    /// used when unloading, and this stub has neither.
    /// </summary>
    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
        public LoadedAssetBundle(AssetBundle assetBundle) { m_AssetBundle = assetBundle; }
    }

    /// <summary>A load the game yields on (a coroutine that runs until the load is done).</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundleName, assetName;
        readonly Type type;
        UnityEngine.Object asset;
        bool done;

        public AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            this.bundleName = bundleName; this.assetName = assetName; this.type = type;
        }

        public override bool IsDone()
        {
            if (done) return true;
            string error;
            LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out error);
            if (bundle == null && error == null) return false;
            // The asset loads synchronously at the first check after the bundle is ready, where
            // the real operation starts LoadAssetAsync and polls it.
            if (bundle != null) asset = bundle.m_AssetBundle.LoadAsset(assetName, type);
            done = true;
            return true;
        }

        /// <summary>The asset, or null when the bundle failed or does not hold it.</summary>
        public T GetAsset<T>() where T : UnityEngine.Object { return asset as T; }
    }

    class DoneOperation : AssetBundleLoadOperation
    {
        public override bool IsDone() { return true; }
    }

    public static class AssetBundleManager
    {
        /// <summary>The platform folder under the source (the build's platform).</summary>
        public static string PlatformName = "Android";
        public static string SourceURL;
        public static Dictionary<string, LoadedAssetBundle> LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
        public static Dictionary<string, string> DownloadingErrors = new Dictionary<string, string>();
        public static Dictionary<string, AssetBundleCreateRequest> Loading = new Dictionary<string, AssetBundleCreateRequest>();
        public static Action<string> OnDownloadFailed;

        public static void SetSourceAssetBundleURL(string url)
        {
            SourceURL = url.EndsWith("/") ? url : url + "/";
            Debug.Log("AssetBundleManager: source " + SourceURL);
        }

        /// <summary>No manifest is needed here (the bundles have no dependencies): done at once.</summary>
        public static AssetBundleLoadOperation Initialize() { return new DoneOperation(); }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            LoadAssetBundle(assetBundleName);
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
        }

        /// <summary>The bundle once it is loaded; null with the error when it failed, null without one while it loads.</summary>
        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            // Finished file loads are collected only when something asks, through this call or
            // LoadAssetBundle, where the real manager advances its loads each frame in its Update.
            Poll();
            if (DownloadingErrors.TryGetValue(assetBundleName, out error)) return null;
            LoadedAssetBundle bundle;
            return LoadedAssetBundles.TryGetValue(assetBundleName, out bundle) ? bundle : null;
        }

        static void LoadAssetBundle(string name)
        {
            LoadedAssetBundle loaded;
            if (LoadedAssetBundles.TryGetValue(name, out loaded) && loaded.m_AssetBundle == null) LoadedAssetBundles.Remove(name);
            if (LoadedAssetBundles.ContainsKey(name) || Loading.ContainsKey(name)) return;
            DownloadingErrors.Remove(name);
            string error;
            string folder = BundleFolder(name, out error);
            if (folder == null) { Fail(name, error); return; }
            Debug.Log("AssetBundleManager: loading " + name + " from " + folder);
            Loading[name] = AssetBundle.LoadFromFileAsync(folder);
            Poll();
        }

        static void Poll()
        {
            foreach (KeyValuePair<string, AssetBundleCreateRequest> l in new List<KeyValuePair<string, AssetBundleCreateRequest>>(Loading))
            {
                if (!l.Value.isDone) continue;
                Loading.Remove(l.Key);
                if (l.Value.assetBundle != null) LoadedAssetBundles[l.Key] = new LoadedAssetBundle(l.Value.assetBundle);
                else Fail(l.Key, "Failed to load asset bundle " + l.Key);
            }
        }

        static void Fail(string name, string error)
        {
            Debug.Log("AssetBundleManager: " + error);
            DownloadingErrors[name] = error;
            if (OnDownloadFailed != null) OnDownloadFailed(error);
        }

        static string BundleFolder(string name, out string error)
        {
            error = null;
            string source = SourceURL ?? "";
            string root;
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string web = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
                Uri uri;
                if (string.IsNullOrEmpty(web) || !Uri.TryCreate(source, UriKind.Absolute, out uri))
                {
                    error = "Cannot resolve destination host: " + source + name;
                    return null;
                }
                root = Path.Combine(web, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            }
            else root = LocalPath(source);
            string withPlatform = Path.Combine(root, PlatformName, name), plain = Path.Combine(root, name);
            if (Directory.Exists(withPlatform)) return withPlatform;
            if (Directory.Exists(plain)) return plain;
            error = "Asset bundle " + name + " not found at " + withPlatform;
            return null;
        }

        /// <summary>jar:file://...!/assets/ is StreamingAssets (as in an APK); file:// and plain paths are folders on disk.</summary>
        static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                int bang = url.IndexOf("!/", StringComparison.Ordinal);
                string inner = bang < 0 ? "" : url.Substring(bang + 2);
                if (inner.StartsWith("assets/", StringComparison.Ordinal)) return Path.Combine(Application.streamingAssetsPath, inner.Substring("assets/".Length));
                return bang < 0 ? url.Substring("jar:file://".Length) : Path.Combine(url.Substring("jar:file://".Length, bang - "jar:file://".Length), inner);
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
