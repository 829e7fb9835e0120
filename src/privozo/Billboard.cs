/*
 * Turns this object toward a target every frame, in edit mode as well as play mode. With invert
 * set, it faces the point mirrored through itself, so it faces directly away from the target.
 * Example: at the origin with the target at (0,0,5), it looks at (0,0,-5).
 */
using UnityEngine;

namespace privozo
{
	[ExecuteInEditMode]

	public class Billboard : MonoBehaviour
	{
		public bool invert;
		public Transform targetToLookAt;

		void Update ()
		{
			if (!targetToLookAt) {
				return;
			}

			if (invert) {
				Vector3 dirFromObject = transform.position - targetToLookAt.position;
				Vector3 positionToFace = transform.position + dirFromObject;
				transform.LookAt (positionToFace);
			} else {
				transform.LookAt (targetToLookAt);
			}
		}
	}
}
