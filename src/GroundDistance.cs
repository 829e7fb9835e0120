/*
 * Each frame casts a ray 30 units along the object's local down axis, against the Ground layer
 * only, and stores the hit distance and hit height; a miss keeps the old values.
 */
using UnityEngine;

public class GroundDistance : MonoBehaviour
{
	public RaycastHit hitInfo;
	public float distance;
	public float yPos;
	Vector3 down;

	void Update()
	{
		down = transform.TransformDirection(Vector3.down);

		if (Physics.Raycast(transform.position, down, out hitInfo,30f,(1 << LayerMask.NameToLayer("Ground")))) 
		{
			distance = hitInfo.distance;
			yPos = hitInfo.point.y;
		} 
	}
}
