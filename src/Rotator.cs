/*
 * Spins the object by setting absolute Euler angles from elapsed time, one speed per axis.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float Rotate_X;
    public float Rotate_Y;
    public float Rotate_Z;

    public float timeOffset;
    
    Transform m_trans;

    // Use this for initialization
    void Start()
    {
        m_trans = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // With Rotate_Y 90, time 2 and no offset, Y becomes 180 degrees; timeOffset puts copies
        // out of step.
        Vector3 rot = new Vector3(Rotate_X, Rotate_Y, Rotate_Z) * (Time.time+timeOffset);
        
        Vector3 euler = m_trans.eulerAngles;
        for (int i = 0; i < 3; i++)
            if (rot[i] == 0)
                rot[i] = euler[i];

        m_trans.eulerAngles = rot;
    }


}
