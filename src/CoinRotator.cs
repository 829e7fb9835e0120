using UnityEngine;

/// <summary>
/// Spins the coin only while a camera can see it, so coins off screen cost nothing per frame.
/// </summary>
public class CoinRotator : MonoBehaviour
{
    public Transform m_trans;
    private bool isVisible;
    private Vector3 finalRotation;

    public Vector3 rotation = new Vector3(180f, 0, 180f);

    void OnBecameVisible()
    {
        // The start angle comes from the z position, so neighbouring coins spin out of step.
        finalRotation = new Vector3(0, 0, m_trans.position.z * 1.15f);
        m_trans.eulerAngles = finalRotation;
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }

    void Update()
    {
        if (!isVisible)
        {
            return;
        }

        // The angles are kept here, since the engine reads them back normalised (X within
        // -90..90), which would undo a spin past 90 degrees.
        finalRotation += rotation * Time.deltaTime;
        m_trans.eulerAngles = finalRotation;
    }
}
