/*
 * Logs this GameObject's name each time the component is disabled, to trace deactivations.
 */
using UnityEngine;

public class ShowWhoDisablesThis : MonoBehaviour
{
    void OnDisable()
    {
        Debug.LogFormat("{0} got disabled", name);
    }
}
