// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): a blank component; nothing raycasts here, the start sends the presses.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
