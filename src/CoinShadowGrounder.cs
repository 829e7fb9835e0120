/*
 * Puts the object at height 0.16 each time it becomes visible, keeping X and Z.
 */
using UnityEngine;

public class CoinShadowGrounder : MonoBehaviour
{
    void OnBecameVisible()
    {
        transform.position = new Vector3(transform.position.x, 0.16f, transform.position.z);
    }
}
