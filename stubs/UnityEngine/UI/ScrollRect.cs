// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): the content and the scroll positions that code sets and reads (1 is the top, 0 the left).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        [SerializeField] float m_Vertical = 1f;
        [SerializeField] float m_Horizontal;

        public float verticalNormalizedPosition { get { return m_Vertical; } set { m_Vertical = value; } }
        public float horizontalNormalizedPosition { get { return m_Horizontal; } set { m_Horizontal = value; } }
    }
}
