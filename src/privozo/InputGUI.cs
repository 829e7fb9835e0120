/*
 * Gives one list of this frame's touches, rebuilt at most once per frame through
 * ConditionalCompile.
 */
using UnityEngine;
using System.Collections.Generic;

namespace privozo {
	public static class InputGUI {

		private static List<TouchGUI> touchList = new List<TouchGUI>();
		
		private static int lastTouchFrame = -1;
		public static List<TouchGUI> touches {
			get {
				if (lastTouchFrame != Time.frameCount) {
					// The same list object is reused, so references kept from earlier frames see
					// the new contents.
					touchList.Clear();
					
					int count = ConditionalCompile.InputTouchCount();
					for (int id = 0; id < count; id ++) {
						touchList.Add(ConditionalCompile.GetTouch(id));
					}
					
					lastTouchFrame = Time.frameCount;
				}
				
				return touchList;
			}
		}
		
	}
}
