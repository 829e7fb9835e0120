/*
 * Scrolls the picker from its current position by directionToMove steps, e.g. -1 moves back one.
 */
using Picker;
using UnityEngine;
using UnityEngine.UI;

public class ManualCoppaMove : MonoBehaviour
{
    public MassivePickerScrollRect picker;
    public int directionToMove = 1;
    public void MovePicker()
    {
        picker.ScrollTo(picker.GetScrollPosition() + directionToMove, false);
    }
}
