/*
 * Passes this GameObject to Anl.LogEventForButton when a pointer is released on it, but only while
 * its Selectable is interactable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AnalButtonUI : MonoBehaviour, IPointerUpHandler
{
    private Selectable btn;

    public void OnPointerUp(PointerEventData eventData)
    {
        if (btn.interactable)
        {
            Anl.LogEventForButton(this.gameObject);

        }
    }

    private void Awake()
    {
        btn = GetComponent<Selectable>();
    }

}
