/*
 * When the player enters the trigger, tweens the parent object's Y position to newPrefabPosition
 * over timeToMove seconds, using the chosen easing, after the set delay.
 */
using UnityEngine;

public class StreetRoofTransitionBehaviour : MonoBehaviour
{
    public float delay = 0;
    public float newPrefabPosition = -210;

    public float timeToMove = 1.0f;
    public LeanTweenType moveDownEase = LeanTweenType.linear;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LeanTween.moveY(transform.parent.gameObject, newPrefabPosition, timeToMove).setEase(moveDownEase).setDelay(delay);
        }
    }
}
