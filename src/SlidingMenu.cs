/*
 * Forwards Show to each SlidingElement, so the whole menu slides in or out together.
 */
using UnityEngine;

public class SlidingMenu : MonoBehaviour
{
    [SerializeField]
    private SlidingElement[] elements;

    public void Show(bool aValue)
    {
        foreach (var el in this.elements)
        {
            el.Show(aValue);
        }
    }
}
