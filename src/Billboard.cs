/*
 * Each frame, turns this object to face the same way as the main camera (fetched in Awake),
 * keeping the camera's up direction.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Camera m_Camera;
    void Awake()
    {
        m_Camera = Camera.main;
    }

    void Update()
    {
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
            m_Camera.transform.rotation * Vector3.up);
    }
}
