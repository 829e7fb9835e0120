/*
 * Sways the object each frame with one sine wave per axis, while canOscilate is set.
 */
using UnityEngine;

public class OscilateRotation : MonoBehaviour
{
    public float Amplitude;
    public Vector3 Speed;
    private Quaternion newRotation;

    public bool canOscilate = true;

    void Awake()
    {
    }

    void Update()
    {
        if (canOscilate)
        {
            // The x, y and z read here are quaternion components, not degrees; each is added to
            // its sine before Amplitude scales the sum into Euler angles.
            newRotation.eulerAngles = Amplitude * new Vector3(transform.localRotation.x + Mathf.Sin(Time.time * Speed.x), transform.localRotation.y + Mathf.Sin(Time.time * Speed.y), transform.localRotation.z + Mathf.Sin(Time.time * Speed.z));
            transform.localRotation = newRotation;
        }
    }
}
