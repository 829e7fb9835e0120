/*
 * In edit mode too, sizes an underline rectangle to the label's character count times
 * lengthPerCharacter.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FakeUnderlineForShittyUnityText : MonoBehaviour
{
    [SerializeField] private RectTransform underline;
    [SerializeField] private Text label;

    [SerializeField] private float lengthPerCharacter = 1;

    private void Update()
    {
        if (!label || !underline)
            return;

        var size = underline.sizeDelta;
        // For example, 12 characters at 1.5 per character gives a width of 18; height stays
        // unchanged.
        size.x = lengthPerCharacter * label.text.Length;
        underline.sizeDelta = size;
    }
}
