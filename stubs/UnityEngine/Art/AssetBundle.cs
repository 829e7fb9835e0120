// Stand-in for UnityEngine.AssetBundle and AssetBundleCreateRequest (Unity engine): a bundle is a folder of files, its assets are the files by name (.png/.jpg: Texture2D of that image; .txt/.json/.bytes/.xml/.csv: TextAsset; others: a blank Texture2D).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundle : Object
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

        string[] files = new string[0];
        Dictionary<string, Object> assets = new Dictionary<string, Object>();   // by file path
        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        AssetBundle() { }

        /// <summary>Loads the bundle at once; a path that is no folder gives a request whose assetBundle is null.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Finish();
            return request;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            AssetBundle b = new AssetBundle { name = Path.GetFileName(path.TrimEnd('/', '\\')) };
            b.files = Directory.GetFiles(path, "*", SearchOption.AllDirectories)
                .Where(f => !Path.GetFileName(f).StartsWith(".")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            return b;
        }

        /// <summary>By file name, with or without its extension, ignoring case and folders, as Unity's asset names allow.</summary>
        string Find(string assetName)
        {
            string n = Path.GetFileName(assetName ?? "");
            return files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), n, StringComparison.OrdinalIgnoreCase))
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase));
        }

        Object Asset(string file)
        {
            Object o;
            if (assets.TryGetValue(file, out o)) return o;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (textExtensions.Contains(ext)) o = new TextAsset(File.ReadAllText(file));
            else
            {
                Texture2D t = new Texture2D(2, 2);
                if (imageExtensions.Contains(ext)) t.LoadImage(File.ReadAllBytes(file));
                o = t;
            }
            o.name = Path.GetFileNameWithoutExtension(file);
            assets[file] = o;
            return o;
        }

        /// <summary>An image can be loaded as a Sprite too (the whole image, pivot in the centre), as a texture imported as a sprite can.</summary>
        Object As(string file, Type type)
        {
            Object o = Asset(file);
            if (type.IsInstanceOfType(o)) return o;
            Texture2D t = o as Texture2D;
            if (type != typeof(Sprite) || t == null || !imageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) return null;
            Sprite s;
            if (!sprites.TryGetValue(file, out s))
            {
                s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                s.name = t.name;
                sprites[file] = s;
            }
            return s;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            string file = Find(name);
            return file == null ? null : As(file, type);
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type) { return files.Select(f => As(f, type)).Where(o => o != null).ToArray(); }

        /// <summary>Unloads the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in assets.Values) DestroyImmediate(o);
                foreach (Sprite s in sprites.Values) DestroyImmediate(s);
            }
            assets.Clear(); sprites.Clear(); files = new string[0];
            DestroyImmediate(this);
        }
    }
}
