/*
 * Plays a looping hint gesture. The object jumps to a start point, waits, glides to an end point,
 * and on completion starts again, so one DoTween call keeps the cycle going until OnDisable kills
 * the tween. Both points are set in the parent's local space and turned into world positions once
 * in Awake. When scaleUp is set, each cycle also grows the touch and thumb sprites from their
 * configured scales to one.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class GestureAnimation : MonoBehaviour
{
    [SerializeField]
    private Vector3 endPosLocal;
    [SerializeField]
    private Vector3 startPosLocal;
    private Vector3 startPoint;
    private Vector3 endPoint;
    [SerializeField]
    private float tweenDuration = 2f;
    [SerializeField]
    private float pauseBetweenTweens;
    public bool scaleUp;
    [SerializeField]
    private Vector3 scaleUpTouchFrom;
    [SerializeField]
    private Vector3 scaleUpThumbFrom;
    [SerializeField]
    private float scaleUpDuration;
    private Vector3 initialScale;
    [SerializeField]
    private GameObject touchSprite;
    [SerializeField]
    private GameObject thumbSprite;

    private void Awake()
    {
        // Converted only once, so if the parent moves later the path stays where it was at Awake.
        startPoint = transform.parent.TransformPoint(startPosLocal);
        endPoint = transform.parent.TransformPoint(endPosLocal);
        initialScale = transform.localScale;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.parent.TransformPoint(startPosLocal), 1);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.parent.TransformPoint(endPosLocal), 1);
    }

    private void DoTween()
    {
        if (scaleUp)
        {
            DoScaleUp();
        }
        transform.position = startPoint;
        // The delay comes after the jump to startPoint, so the object rests at the start during
        // the pause; e.g. 2 s duration and 1 s pause make each loop 3 s. SetUpdate(true) keeps the
        // tween running while Time.timeScale is 0.
        transform.DOMove(endPoint, tweenDuration).SetUpdate(true).OnComplete(DoTween).SetDelay(pauseBetweenTweens);
    }

    private void DoScaleUp()
    {
        touchSprite.transform.localScale = scaleUpTouchFrom;
        thumbSprite.transform.localScale = scaleUpThumbFrom;
        touchSprite.transform.DOScale(Vector3.one, scaleUpDuration).SetUpdate(true);
        thumbSprite.transform.DOScale(Vector3.one, scaleUpDuration).SetUpdate(true);
    }

    private void OnEnable()
    {
        DoTween();
    }
    private void OnDisable()
    {
        transform.DOKill();
    }
}
