// Stand-in for UnityEngine.Material and MaterialPropertyBlock (Unity engine): keep the colors, floats, vectors, textures and texture offsets set on them by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Material stores each kind of property in its own dictionary keyed by name. A name never set
    /// gives zero, default(Color) or null. The copy constructor copies the dictionaries, so a copy
    /// changes apart from its source.
    /// </summary>
    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();   // colors and vectors share one store, as in Unity
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            vectors = new Dictionary<string, Vector4>(source.vectors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { vectors[name] = value; }
        public Color GetColor(string name) { Vector4 v; return vectors.TryGetValue(name, out v) ? (Color)v : default(Color); }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
    }

    /// <summary>
    /// Only floats and textures are kept here, whereas Unity's block also holds colors, vectors and
    /// other properties.
    /// </summary>
    public sealed class MaterialPropertyBlock
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            floats = other == null ? new Dictionary<string, float>() : new Dictionary<string, float>(other.floats);
            textures = other == null ? new Dictionary<string, Texture>() : new Dictionary<string, Texture>(other.textures);
        }
    }
}
