/*
 * Pins the object's world height to shadowHeight every frame, leaving x and z free.
 */
using UnityEngine;

public class BossBlobShadow : MonoBehaviour
{
    public float shadowHeight = 0.15f;
   

   private void Update() {
       transform.position = new Vector3(transform.position.x, shadowHeight, transform.position.z);

   }
}
