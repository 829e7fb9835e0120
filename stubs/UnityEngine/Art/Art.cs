// Stand-in for Unity's small art assets (Unity engine): Font, Mesh, Shader and ShaderVariantCollection are blank placeholders; nothing is drawn.
namespace UnityEngine
{
    public class Font : Object { }
    public class Mesh : Object { }
    public class Shader : Object { }

    public class ShaderVariantCollection : Object
    {
        /// <summary>Compiles the shader variants ahead of use on a device; there is nothing to compile here.</summary>
        public void WarmUp() { }
    }
}
