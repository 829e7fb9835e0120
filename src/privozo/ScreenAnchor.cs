/*
 * Pins the object to a viewport position of a camera, with x and y from 0 to 1 and z as the
 * distance from the camera.
 */
using UnityEngine;

namespace privozo {
	public class ScreenAnchor : MonoBehaviour {
		
		public Camera m_camera;
		public Vector3 viewportPos;
		
		private void Awake () {
			if (!m_camera) {
				m_camera = Camera.main;
			}
			
			SetPosition();
		}
		
		private void OnDrawGizmosSelected () {
			if (!m_camera) {
				return;
			}
			
			Vector3 anchorPosition = m_camera.ViewportToWorldPoint(viewportPos);
			Gizmos.color = Color.yellow; 
			Gizmos.DrawSphere(anchorPosition, 0.1f);
			
			// Also repositions the object while it is selected in the editor.
			SetPosition();
		}
		
		private void SetPosition () {
			transform.position = m_camera.ViewportToWorldPoint(viewportPos);
		}
	}
}
