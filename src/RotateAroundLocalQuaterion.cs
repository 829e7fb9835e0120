/*
 * Rotates by axis degrees every frame in local space, not scaled by frame time.
 */
using UnityEngine;

public class RotateAroundLocalQuaterion : MonoBehaviour {

	public Vector3 axis;
	
	void Update () {

        transform.Rotate(axis, Space.Self);
	}
}
