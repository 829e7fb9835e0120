/*
 * Tracks a horizontal drag of the primary mouse button. A press starts it, OnDrag measures the
 * offset from the press point and the change since last frame on each frame it lasts, and release
 * ends it. Update checks for a press before calling OnDrag, so the press frame already runs OnDrag
 * with zero distance and delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class handles the basic behaviour of a menu which can be dragged 
/// in the horizontal axis. 
/// </summary>
public class MenuDrag : MonoBehaviour
{
	[Header("Menu drag information")]
	public float initialX;
	public float finalX;
	public float currentDragDistance;
	public float currentDragDelta;

	public bool dragHasStarted = false;
	protected float lastFrameX;

	protected void OnEnable()
	{
		// Clears the flag so a drag cut off by disabling does not carry on after re-enabling.
		dragHasStarted = false;
	}

	protected void Update()
	{
		if (Input.GetMouseButtonDown(0)) OnDragStarted();

		if (dragHasStarted) OnDrag();

		if (Input.GetMouseButtonUp(0) && dragHasStarted)
		{
			OnDragEnded();
		}
	}
	protected virtual void OnDragStarted()
	{
		dragHasStarted = true;
		initialX = Input.mousePosition.x;
		lastFrameX = initialX;
	}

	protected virtual void OnDragEnded()
	{
		dragHasStarted = false;
		finalX = Input.mousePosition.x;
		currentDragDistance = 0;
	}

	protected virtual void OnDrag()
	{
		currentDragDistance = Input.mousePosition.x - initialX;
		currentDragDelta = Input.mousePosition.x - lastFrameX;

		lastFrameX = Input.mousePosition.x;
	}

	protected virtual void CancelDrag()
	{
		OnDragEnded();
	}
}
