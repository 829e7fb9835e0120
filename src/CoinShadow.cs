/*
 * Whenever it becomes visible, drops the object to heightAboveGround and keeps its X and Z.
 */
using UnityEngine;

public class CoinShadow : MonoBehaviour
{
    public float heightAboveGround = 0.14f;

    void OnBecameVisible()
    {
        transform.position = new Vector3(transform.position.x, heightAboveGround, transform.position.z);
    }
}
