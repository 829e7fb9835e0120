/*
 * A picker item that shows its index as text in every child Text, and shows "-" for index 0.
 */
using UnityEngine;
using UnityEngine.UI;

using Picker;

public class CoppaZoomStringItem : MassiveZoomPickerItem
{
        protected Text[] m_Texts;

        protected override void Awake()
        {
                base.Awake();

                // All child Text components are cached once, so every one gets the same label.
                m_Texts = GetComponentsInChildren<Text>();
        }

        public override void SetItemContents(MassivePickerScrollRect scrollRect, int itemIndex)
        {
                if (m_Texts != null && m_Texts.Length > 0) {
                        var text = itemIndex.ToString();
                        // Index 0 reads "-", and any other index shows its number, so 5 shows "5".
                        if (itemIndex == 0)
                                text = "-";
                                
                        foreach (var t in m_Texts) {
                                t.text = text;
                        }
                }
        }
}
