using UnityEngine;

/// <summary>
/// Passes each collider that enters this trigger to onEnter, together with this component.
/// </summary>
public class ColliderTrigger : MonoBehaviour
{
    public delegate void OnEnterDelegate(Collider collider, ColliderTrigger aTrigger);

    public OnEnterDelegate onEnter;

    private void OnTriggerEnter(Collider other)
    {
        if (onEnter != null)
        {
            onEnter(other, this);
        }
    }
}
