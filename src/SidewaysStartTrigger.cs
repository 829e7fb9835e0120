/*
 * A trigger volume that starts or ends sideways gameplay, depending on its Type, when the object
 * tagged Player enters it. It calls the SidewaysGameplayManager that FindObjectOfType returns at
 * Start.
 */
using UnityEngine;

public class SidewaysStartTrigger : MonoBehaviour
{
    public enum Type
    {
        Start,
        End
    }

    public Type type;

    private SidewaysGameplayManager sidewaysGameplayManager;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            if (type == Type.Start)
            {
                sidewaysGameplayManager.StartSidewaysGameplay();
            }
            else
            {
                sidewaysGameplayManager.EndSidewaysGameplay();
            }
        }
    }

    void Start()
    {
        sidewaysGameplayManager = FindObjectOfType<SidewaysGameplayManager>();
    }
}
