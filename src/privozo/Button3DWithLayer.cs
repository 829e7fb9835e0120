/*
 * A 3D button whose touches count only when a raycast, limited to one named layer, hits the
 * button's own collider.
 */
using UnityEngine;

namespace privozo {
	public class Button3DWithLayer : Button3D {
		
		public string layerToCollideWith;
		private LayerMask layerMask;
		public float raycastDistance = 200f;
		
		protected override void Start() {
			base.Start();
			layerMask = 1 << LayerMask.NameToLayer(layerToCollideWith);
		}
		
		public override bool TouchInsideButtonBounds(TouchGUI aTouch) {
			Ray ray = m_camera.ScreenPointToRay(new Vector3(aTouch.position.x, aTouch.position.y));
			RaycastHit hitInfo;
			Physics.Raycast(ray, out hitInfo, raycastDistance, layerMask);
			
			// A miss leaves the collider null, so the result is false.
			return hitInfo.collider != null && hitInfo.collider == targetCollider;
		}
	}
}
