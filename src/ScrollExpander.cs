/*
 * On the first Update, sets this RectTransform's height from the vertical span of its children's
 * offsets minus subtractOffset, and then never runs again.
 */
using UnityEngine;

public class ScrollExpander : MonoBehaviour
{
	private bool _updated;
	public float subtractOffset = 100f;
	private void Update()
	{
		if (!_updated)
		{
			var rectTransform = (RectTransform)transform;

			// Both extents start at 0, so the span always includes this rect's own origin.
			// Example: children reaching from -500 to 0 give 500 - 100 = 400.
			var minOffsetY = 0f;
			var maxOffsetY = 0f;
			foreach (RectTransform child in transform)
			{
				minOffsetY = Mathf.Min(minOffsetY, child.offsetMin.y);
				maxOffsetY = Mathf.Max(maxOffsetY, child.offsetMax.y);
			}

			var height = maxOffsetY - minOffsetY - subtractOffset;
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
			_updated = true;
		}
	}
}
