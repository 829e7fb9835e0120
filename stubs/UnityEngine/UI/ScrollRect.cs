// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): the content and the scroll positions that code sets and reads (1 is the top, 0 the left),
// and the drag: a finger that goes down over the viewport and moves takes the content (a child of the viewport) with it, as far as
// the content still covers the viewport (the main camera shows where the finger is on the viewport's plane).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        [SerializeField] float m_Vertical = 1f;
        [SerializeField] float m_Horizontal;
        bool dragging;
        Vector2 pressed, contentStart;

        public float verticalNormalizedPosition { get { return m_Vertical; } set { m_Vertical = value; } }
        public float horizontalNormalizedPosition { get { return m_Horizontal; } set { m_Horizontal = value; } }

        RectTransform ViewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        void Update()
        {
            if (content == null || Input.touchCount == 0) return;
            Touch touch = Input.GetTouch(0);
            Vector2 point;
            if (!OnView(touch.position, out point)) return;
            Rect view = ViewRect.rect;
            if (touch.phase == TouchPhase.Began)
            {
                dragging = point.x >= view.xMin && point.x <= view.xMax && point.y >= view.yMin && point.y <= view.yMax;
                pressed = point;
                contentStart = content.anchoredPosition;
            }
            else if (dragging && touch.phase == TouchPhase.Moved)
            {
                Vector2 position = contentStart + point - pressed;
                Rect bounds = content.rect;
                content.anchoredPosition = new Vector2(Clamp(position.x, contentStart.x, bounds.xMin, bounds.width, view.xMin, view.width),
                    Clamp(position.y, contentStart.y, bounds.yMin, bounds.height, view.yMin, view.height));
            }
            else dragging = false;
        }

        /// <summary>Where the screen point falls on the viewport's plane, in the viewport's space.</summary>
        bool OnView(Vector2 screen, out Vector2 point)
        {
            point = Vector2.zero;
            Camera camera = Camera.main;
            if (camera == null) return false;
            Ray ray = camera.ScreenPointToRay(screen);
            float along = Vector3.Dot(ray.direction, ViewRect.forward);
            if (along == 0f) return false;
            point = ViewRect.InverseTransformPoint(ray.origin + ray.direction * (Vector3.Dot(ViewRect.position - ray.origin, ViewRect.forward) / along));
            return true;
        }

        /// <summary>The content's position on one axis, kept where the content covers the view; one no larger than the view stays.</summary>
        static float Clamp(float position, float start, float contentMin, float contentSize, float viewMin, float viewSize)
        {
            if (contentSize <= viewSize) return start;
            return Mathf.Clamp(position, viewMin + viewSize - contentMin - contentSize, viewMin - contentMin);
        }
    }
}
