using UnityEngine;
using UnityEngine.Events;

namespace privozo {
	/// <summary>
	/// A button in the 3D scene: a touch released over its collider, as seen from m_camera, invokes
	/// onButtonRelease.
	/// </summary>
	public class Button3D : MonoBehaviour {
		
		public Camera m_camera;
		public Collider targetCollider;
		public UnityEvent onButtonRelease = new UnityEvent();
		
		protected virtual void Start() {
			if (targetCollider == null) {
				targetCollider = GetComponent<Collider>();
			}
		}
		
		void Update() {
			foreach (TouchGUI touch in InputGUI.touches) {
				// A release of the first mouse button is read as well.
				bool released = touch.phase == TouchPhase.Ended || (Input.touchCount == 0 && Input.GetMouseButtonUp(0));
				if (released && TouchInsideButtonBounds(touch)) {
					onButtonRelease.Invoke();
					return;
				}
			}
		}
		
		public virtual bool TouchInsideButtonBounds(TouchGUI aTouch) {
			Ray ray = m_camera.ScreenPointToRay(new Vector3(aTouch.position.x, aTouch.position.y));
			RaycastHit hitInfo;
			Physics.Raycast(ray, out hitInfo, Mathf.Infinity, Physics.DefaultRaycastLayers);
			
			return hitInfo.collider != null && hitInfo.collider == targetCollider;
		}
	}
}
