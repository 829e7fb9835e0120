/*
 * Reads touches as TouchGUI values, falling back to the mouse when no real touch exists at that
 * index.
 */
using UnityEngine;

namespace privozo {
	public static class ConditionalCompile {
		public static TouchGUI GetTouch (int aID) {
			TouchGUI result = new TouchGUI ();
			
			if (Input.touchCount > aID) {
				Touch t = Input.GetTouch (aID);
				result.position = t.position;
				result.phase = t.phase;
				result.fingerId = t.fingerId;
				result.deltaPosition = t.deltaPosition;
			
			} else {
				result.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				result.fingerId = 0;
				result.phase = TouchPhase.Stationary;
				result.deltaPosition = new Vector2 (Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y"));	
				
				// Mouse phase: Began on the press frame, Moved while held even without motion,
				// Ended on release, otherwise Stationary.
				if (Input.GetMouseButtonDown (aID)) {
					result.phase = TouchPhase.Began;
				} else if (Input.GetMouseButton (aID)) {
					result.phase = TouchPhase.Moved;
				} else if (Input.GetMouseButtonUp (aID)) {
					result.phase = TouchPhase.Ended;
				}
			}
			
			return result;
		}

		public static int InputTouchCount () {
			int count = Input.touchCount;
			
			// Used only when there are no real touches: each of the three mouse buttons pressed,
			// held or released this frame adds one, so the count is 0 to 3.
			if (count == 0) {
				for (int i = 0; i < 3; i ++) {
					if (Input.GetMouseButton (i) || Input.GetMouseButtonUp (i) || Input.GetMouseButtonDown (i)) {
						count ++;
					}
				}
			}
			
			return count;
		}
	}
}
