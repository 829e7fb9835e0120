// Stand-in for UnityEngine.UI.Selectable (Unity UI): interactable and the target graphic; the base of Button, Toggle and Slider.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>The graphic the selectable tints; when unset, the graphic on its own object (as the editor sets it on adding).</summary>
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null && gameObject != null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }
        public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }

        public virtual bool IsInteractable() { return m_Interactable; }
    }
}
