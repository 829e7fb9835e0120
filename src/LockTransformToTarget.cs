/*
 * Keeps this object at its starting offset from target, following target's position every frame
 * with identity rotation.
 */
using UnityEngine;

public class LockTransformToTarget : MonoBehaviour {

	public Transform target;

	private Vector3 offset;

	void Start () {
		offset = target.position - transform.position;
	}

	void Update () {
        transform.SetPositionAndRotation(target.position - offset, Quaternion.identity);
    }
}
