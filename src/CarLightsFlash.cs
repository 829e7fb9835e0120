/*
 * When a collider enters the trigger and the dynamic obstacle info is assigned, the car blinks its
 * lights and plays a honk; when it leaves, looping is turned off on the honk source.
 */
using UnityEngine;

public class CarLightsFlash : MonoBehaviour
{
    public Transform[] lights;
    public GameObject lightsHolder;
    public DynamicObstacleInfo dynamicInfo;
	
    public float flashDuration = 0.1f;
    public float maxBrightness = 15;
    private int noOfFlashes = 40;

    [SerializeField]
    private SoundReference clipHonk;

    [SerializeField]
    private AudioSource honkSource;

    void ChangeBrightness(float value)
    {
        // The threshold turns the smooth tween value into on or off: the lights show above half
        // and go dark below it.
        if (value < 0.5f)
        {
            lightsHolder.SetActive(false);
        }
        else
        {
            lightsHolder.SetActive(true);
        }
    }

    void FlashLights()
    {
        // Each loop runs from 1 to 0 over flashDuration and ping-pongs back, repeated noOfFlashes
        // times.
        LeanTween.value (gameObject, ChangeBrightness, 1f, 0, flashDuration).setLoopPingPong().setLoopCount(noOfFlashes);
    }

    void OnTriggerEnter(Collider other)
    {
        if (dynamicInfo!=null && dynamicInfo.IsAssigned)
        {
            FlashLights();
            honkSource.AMPlay(clipHonk);
        }
    }

    void OnTriggerExit(Collider other)
    {
        honkSource.loop=false;
    }
}
