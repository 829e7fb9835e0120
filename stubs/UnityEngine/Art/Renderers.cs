// Stand-in for UnityEngine.Renderer, MeshRenderer, MeshFilter and TextMesh (Unity engine): nothing is drawn; a renderer keeps its materials and property block, and .material/.materials give it its own copies on first access.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        // A new renderer holds one blank material, as a renderer in a scene has, so that scene builders stay short.
        Material[] mats = { new Material((Shader)null) { name = "Default-Material" } };
        [NonSerialized] Material[] instances;   // the copies this renderer made (a clone makes its own)
        MaterialPropertyBlock block;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        public Material material
        {
            get { return mats.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++) Instance(i);
                return (Material[])mats.Clone();
            }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        Material Instance(int i)
        {
            Material m = mats[i];
            if (m == null) return null;
            if (instances == null || instances.Length != mats.Length)
            {
                Material[] grown = new Material[mats.Length];
                if (instances != null) Array.Copy(instances, grown, Math.Min(instances.Length, grown.Length));
                instances = grown;
            }
            if (ReferenceEquals(instances[i], m)) return m;
            m = new Material(m);
            m.name += " (Instance)";
            mats[i] = instances[i] = m;
            return m;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyFrom(block); }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            block.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component { }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }
}
