/*
 * On every enable, moves the object to a random point within plus or minus maxOffset on each axis
 * around its starting local position.
 */
using UnityEngine;

public class RandomOffsetAtStart : MonoBehaviour
{
    public Vector3 maxOffset;

    private Vector3 initialLocalPosition;

    void Awake()
    {
        // The position is recorded once here, so repeated enables don't add their offsets
        // together.
        initialLocalPosition = transform.localPosition;
    }

    void OnEnable()
    {
        transform.localPosition = initialLocalPosition + new Vector3(Random.Range(-maxOffset.x, maxOffset.x), Random.Range(-maxOffset.y, maxOffset.y), Random.Range(-maxOffset.z, maxOffset.z));
    }
}
