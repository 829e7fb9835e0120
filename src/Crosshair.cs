/*
 * Each time it is enabled, scales the crosshair from its starting scale to targetScale over the
 * projectile's clickableDuration; disabling cancels the tween.
 */
using UnityEngine;

public class Crosshair : PauseableLeanTween
{
    public Vector3 targetScale;
    public BossProjectileBehaviour bpb;
    public LeanTweenType ease;
    private Vector3 initialScale;

    void Awake()
    {
        // Captured once, so every enable restarts from the same scale.
        initialScale = transform.localScale;
    }

    private void OnEnable()
    {
        base.OnEnable();
        transform.localScale = initialScale;
        LeanTween.scale(gameObject, targetScale, bpb.clickableDuration).setEase(ease);
    }

    private void OnDisable()
    {
        base.OnDisable();
        LeanTween.cancel(gameObject);
    }
}
