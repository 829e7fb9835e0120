/*
 * Shows or hides its own GameObject, for hooking up to UI events.
 */
using UnityEngine;

public class MenuActivator : MonoBehaviour
{
    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
