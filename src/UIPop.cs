/*
 * Each enable flattens the object's Y scale to zero and tweens it back to one with the chosen
 * ease.
 */
using UnityEngine;

public class UIPop : MonoBehaviour
{
    [SerializeField]
    LeanTweenType ease = LeanTweenType.easeOutBack;
    [SerializeField]
    float secondsToTween = 0.5f;

    void OnEnable() {

        transform.localScale = new Vector3(1, 0, 1);
        LeanTween.scaleY(gameObject, 1, secondsToTween).setEase(ease);
    }
}
