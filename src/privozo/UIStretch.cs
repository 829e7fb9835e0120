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
		
		/// <summary>
		/// Scales x and y to the world width and height of the camera view at this object's local
		/// z, so the object spans the screen.
		/// </summary>
		private void SetScale () {
			float z = transform.localPosition.z;
			
			Vector3 a = m_camera.ViewportToWorldPoint(new Vector3(0, 1, z));
			Vector3 b = m_camera.ViewportToWorldPoint(new Vector3(1, 1, z));
			
			Vector3 scale = transform.localScale;
			scale.x = (a - b).magnitude;
			
			Vector3 c = m_camera.ViewportToWorldPoint(new Vector3(0, 0, z));
			
			scale.y = (c - a).magnitude;
			transform.localScale = scale;
		}
	}
}
