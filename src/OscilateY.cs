/*
 * Bobs the object up and down in local y along a sine wave around its starting height plus
 * StartingHeight, holding its place while canOscilate is false.
 */
using UnityEngine;

public class OscilateY : MonoBehaviour {

    public float Amplitude;

    public float Speed;

    public float StartingHeight;

    private float initialY;

    private float randomOffset;

    private float elapsedTimeWhileActive;

    public bool canOscilate = true;

    void Awake()
    {
        initialY = transform.localPosition.y + StartingHeight;
    }    
    void Update () {

        if(canOscilate)
        {
            elapsedTimeWhileActive += Time.deltaTime;
            // For example, Amplitude 0.5 and Speed 2 reach a peak 0.5 above initialY after about
            // 0.79 s.
            transform.localPosition = new Vector3(transform.localPosition.x, initialY + Mathf.Sin((elapsedTimeWhileActive + randomOffset) * Speed) * Amplitude, transform.localPosition.z);

        }
        if(elapsedTimeWhileActive > float.MaxValue)
        {
            elapsedTimeWhileActive = 0;
        }
    }

}
