/*
 * Moves the object in an endless loop from a start point to an end point, both set relative to the
 * parent. It can also pop its scale up at the start of each cycle. Disabling the object stops the
 * loop.
 */
using UnityEngine;
using DG.Tweening;

public class UISimpleLoopTween : MonoBehaviour {

    [SerializeField]
    Vector3 endPosLocal;

    [SerializeField]
    Vector3 startPosLocal;

    Vector3 startPoint;
    Vector3 endPoint;

    [SerializeField]
    float pauseBetweenTweens;

    public bool scaleUp;

    [SerializeField]
    Vector3 scaleUpFrom;

    [SerializeField]
    float scaleUpDuration;

    Vector3 initialScale;

    LTDescr scaleTween;


    [SerializeField]
    float tweenDuration = 2;

   
    void Awake () {

        // Converted to world space once, so later moves of the parent do not shift the path.
        startPoint = transform.parent.TransformPoint(startPosLocal);
        endPoint = transform.parent.TransformPoint(endPosLocal);
        initialScale = transform.localScale;
    }

    void OnDrawGizmosSelected () {

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.parent.TransformPoint(startPosLocal), 1);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.parent.TransformPoint(endPosLocal), 1);
    }

    void DoTween () {

        if (scaleUp) {
            DoScaleUp();
        }
        transform.position = startPoint;
        // SetUpdate(true) ignores Time.timeScale, and OnComplete calling DoTween again restarts
        // from startPoint after the pause.
        transform.DOMove(endPoint, tweenDuration).SetUpdate(true).OnComplete(DoTween).SetDelay(pauseBetweenTweens);
    }

    void DoScaleUp() {

        if (scaleTween != null) {
            LeanTween.cancel(gameObject);
        }
        transform.localScale = scaleUpFrom;
        transform.DOScale(initialScale, scaleUpDuration).SetUpdate(true);
    }

    void OnEnable() {
        DoTween();
    }

    void OnDisable () {

        // Kills without completing, so the OnComplete restart never runs.
        transform.DOKill(false);
    }

}
