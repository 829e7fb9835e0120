using UnityEngine;

/// <summary>
/// Spins the wheels in proportion to how far the object moved since the last frame.
/// </summary>
public class RotatingWheels : MonoBehaviour
{
    public Vector3 rotationVector = Vector3.forward;

    private Vector3 oldPosition;
    private Vector3 newPosition;
    private Vector3 difference;
    private float sum;
    private float rotationSpeed = -10;

    void Awake()
    {
        newPosition = transform.position;
        oldPosition = newPosition;
    }

    void Update()
    {
        newPosition = transform.position;
        difference = newPosition - oldPosition;
        // The axis deltas are summed before taking Abs, so opposite movements cancel. Movement of
        // +1 on x and -1 on z gives no spin.
        sum = -1f * Mathf.Abs(difference.x + difference.y + difference.z);
        transform.Rotate(rotationSpeed * rotationVector * sum, Space.Self);
        oldPosition = newPosition;
    }
}
