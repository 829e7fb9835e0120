// Stand-in for Unity's art assets (Unity engine): blank placeholders that keep the values set on them.
namespace UnityEngine
{
    public class Font : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }
}
