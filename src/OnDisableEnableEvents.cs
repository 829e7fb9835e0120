/*
 * Forwards Unity's enable and disable callbacks to UnityEvents assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDisableEnableEvents : MonoBehaviour
{
    public UnityEvent onDisable;
    public UnityEvent onEnable;

    void OnDisable()
    {
        onDisable.Invoke();
    }

    void OnEnable()
    {
        onEnable.Invoke();
    }
}
