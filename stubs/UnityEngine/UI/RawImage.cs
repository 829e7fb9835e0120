// Stand-in for UnityEngine.UI.RawImage (Unity UI): the texture that code sets and reads.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
