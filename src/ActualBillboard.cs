/*
 * Turns this object every frame to face the main camera's position.
 */
using UnityEngine;

public class ActualBillboard : MonoBehaviour {
    
    Camera m_Camera;

    void Awake () {

        m_Camera = Camera.main;
    }

    void Update () {

        transform.LookAt(m_Camera.transform.position);
    }
}
