/*
 * Spins the wheel in proportion to how far its object moved since the last frame, so it turns
 * while travelling and stops when still.
 */
using UnityEngine;

public class RotatingWheels : MonoBehaviour
{
    public Vector3 rotationVector = Vector3.forward;

    private Vector3 oldPosition;
    private Vector3 newPosition;
    private Vector3 difference;
    private float negatedDistance;
    private float rotationSpeed = -10;

    void Awake()
    {
        // Setting both positions the same keeps the first frame from spinning.
        newPosition = transform.position;
        oldPosition = newPosition;
    }

    void Update()
    {
        newPosition = transform.position;
        difference = newPosition - oldPosition;
        // The distance moved, whatever its direction.
        negatedDistance = -1f * difference.magnitude;
        // The two negatives cancel: moving 0.5 units turns 5 degrees about rotationVector, always
        // in the same direction.
        transform.Rotate(rotationSpeed * rotationVector * negatedDistance, Space.Self);
        oldPosition = newPosition;
    }
}
