/*
 * On every enable, resets the scale to initialScale, then tweens it to finalScale after delay,
 * over duration, with the chosen ease.
 */
using UnityEngine;

public class ScaleOnStart : MonoBehaviour
{
    public Vector3 initialScale = Vector3.zero;
    public Vector3 finalScale = Vector3.one;
    public float delay = 0;
    public float duration = 1f;
    public LeanTweenType ease = LeanTweenType.linear;

    void OnEnable()
    {
        transform.localScale = initialScale;
        LeanTween.scale(gameObject, finalScale, duration).setDelay(delay).setEase(ease);
    }
}
