// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (Unity UI): the data passed to the pointer handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
