/*
 * Scales the object so its x and y match the camera's view width and height at the object's local
 * z depth; without a camera, nothing happens.
 */
using UnityEngine;

namespace privozo {
	[ExecuteInEditMode]
	public class UIStretch : MonoBehaviour {
		
		public Camera m_camera;
		
		private void Awake () {
			if (!m_camera) {
				return;
			}
			
			SetScale();
		}
		
		private void SetScale () {
			float z = transform.localPosition.z;
			
			Vector3 topLeft = m_camera.ViewportToWorldPoint(new Vector3(0, 1, z));
			Vector3 topRight = m_camera.ViewportToWorldPoint(new Vector3(1, 1, z));
			
			Vector3 scale = transform.localScale;
			// Width is the distance between the top corners, and height is the distance between
			// the left corners.
			scale.x = (topLeft - topRight).magnitude;
			
			Vector3 bottomLeft = m_camera.ViewportToWorldPoint(new Vector3(0, 0, z));
			
			scale.y = (bottomLeft - topLeft).magnitude;
			transform.localScale = scale;
		}
	}
}
