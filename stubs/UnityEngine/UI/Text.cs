// Stand-in for UnityEngine.UI.Text (Unity UI): a label that keeps its text (null is kept as empty, as in Unity).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
