/*
 * While the level details screen is active, enabling this object hides objsToDeactivate and
 * disabling it shows them again. With no screen assigned, or the screen inactive, nothing changes.
 */
using UnityEngine;

public class CustomCharacterBehaviour : MonoBehaviour
{
    public GameObject[] objsToDeactivate;
    public GameObject levelDetailsScreen;

    private void OnDisable()
    {
        if (levelDetailsScreen == null)
        {
            return;
        }

        // The screen is read at disable time, so objects stay hidden if it closed first.
        if (levelDetailsScreen.activeSelf)
        {
            foreach (var obj in objsToDeactivate)
            {
                obj.SetActive(true);
            }
        }
    }

    private void OnEnable()
    {
        if (levelDetailsScreen == null)
        {
            return;
        }

        if (levelDetailsScreen.activeSelf)
        {
            foreach (var obj in objsToDeactivate)
            {
                obj.SetActive(false);
            }
        }
    }
}
