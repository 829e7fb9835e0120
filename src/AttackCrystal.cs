/*
 * Each time the object is enabled, it snaps back to its starting local position, jumps
 * distanceToTravel back along world Z, then tweens home after a random delay of up to maxDelay.
 */
using UnityEngine;

public class AttackCrystal : MonoBehaviour
{   
    public float duration =0.2f;
    public float distanceToTravel;
    public float maxDelay = 0.07f;
    public LeanTweenType ease;


    Vector3 initialPos;

    private void Awake()
    {
        // Captured once, so every later enable restarts from the same spot.
        this.initialPos = transform.localPosition;
    }

    private void OnEnable()
    {   
        transform.localPosition = initialPos;
        this.transform.Translate(Vector3.forward * -this.distanceToTravel, Space.World);
        
        LeanTween.moveLocal(this.gameObject, this.initialPos, this.duration).setDelay(UnityEngine.Random.Range(0f, this.maxDelay)).setEase(this.ease);
    }

}
