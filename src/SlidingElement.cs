/*
 * Slides transformToMove between the world positions of two marker transforms with an eased tween.
 * The object is activated before showing and deactivated only after a hide tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class SlidingElement : MonoBehaviour
{
    public Ease popEase = Ease.OutBack;

    public Transform hiddenLocation;
    public Transform shownLocation;

    public Transform transformToMove;

    [SerializeField] private float tweenDuration = 1f;

    public void Show(bool aValue)
    {
        var newPosition = aValue ? this.shownLocation : this.hiddenLocation;
        
        //stop other tweens
        transformToMove.DOKill();

        if (aValue)
        {
            gameObject.SetActive(true);
        }
        
        // SetUpdate(true) keeps the slide running while the time scale is zero.
        transformToMove.DOMove(newPosition.position, tweenDuration).SetEase(popEase).SetUpdate(true)
            .OnComplete(
            () =>
            {
                if (!aValue)
                {
                  gameObject.SetActive(false);
                }
            });
    }
}
