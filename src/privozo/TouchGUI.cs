/*
 * Holds one touch or mouse sample: position, movement since the last frame, finger id and phase.
 */
using UnityEngine;

namespace privozo {
	public struct TouchGUI {
		public Vector2 deltaPosition;
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
		public bool PositionIsSet;
		
		public override string ToString() {
			string s = "TOUCH = ";
			s += "position " + position + " ";
			s += "phase " + phase + " ";
			s += "phase " + fingerId + " ";
			return s;
		}
	}
}
