// Stand-in for TMPro.TextMeshProUGUI (TextMeshPro): a UI label that keeps its text and colour; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }

        public void SetText(string sourceText) { text = sourceText; }
    }
}
