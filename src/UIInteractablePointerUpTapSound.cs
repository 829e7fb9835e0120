/*
 * Plays a 2D tap sound when the pointer is released over a Selectable, but only while it is
 * interactable, so disabled controls stay silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[RequireComponent(typeof(Selectable))]
public class UIInteractablePointerUpTapSound : MonoBehaviour, IPointerUpHandler
{
    Selectable btn;
    public SoundReference sound;
    
    void Awake()
    {
        btn = GetComponent<Selectable>();
    }

    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        if (btn.interactable)
            SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(sound);
    }

    #endregion
}
