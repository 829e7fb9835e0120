/*
 * Turns a mouse or touch drag, or a W/A/S/D or arrow key press, into one of four swipe directions.
 * Update runs a three-state machine. A press records the start point. While the button is held,
 * each frame compares the current pointer position against that start point. Once a direction is
 * found it is stored in sSwipeDirection. GetSwipeDirection returns key presses first, then hands
 * out the stored swipe once and clears it, so the caller polls it each frame.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
	// Public Enumeration
	public enum SwipeDirection
	{
		Null,
		Down,
		Up,
		Right,
		Left,
		Any
	}

	// Private Variables
	private float fDistance;
	private float fFinalX;
	private float fFinalY;
	private float fInitialX;
	private float fInitialY;
	/// <summary>
	/// Divisor of the screen width that sets the minimum drag length: on a 1080-pixel-wide screen a
	/// drag must exceed 1080 / 25 = 43.2 pixels to count.
	/// </summary>
	private float fSensitivity = 25.0f;
	private float inputX;
	private float inputY;
	private int iTouchStateFlag; // 0: Touch Not Started, 1: Touch Initiated, 2: Touch Swipe Detected
	private float slope;
	private SwipeDirection sSwipeDirection;

	// Public Functions
	public SwipeDirection GetSwipeDirection()
	{
		// While the component is disabled, Start clears the buffer and touch state, and
		// GetKeyboardDirection returns Null, so this call yields Null.
		if(!enabled)
			Start();

		// A key press wins and is returned without touching the buffered swipe, which stays for a
		// later call.
		SwipeDirection sKeyboardDirection = GetKeyboardDirection();
		if (sKeyboardDirection != SwipeDirection.Null)
			return sKeyboardDirection;

		if (sSwipeDirection != SwipeDirection.Null)
		{
			SwipeDirection sSwipeDirectionCopy = sSwipeDirection;
			// Clearing the buffer here means each detected swipe is reported to exactly one
			// caller.
			sSwipeDirection = SwipeDirection.Null; //Clear Track Buffer
			return sSwipeDirectionCopy;
		}
		return SwipeDirection.Null;
	}

	// Private Functions
	private SwipeDirection GetKeyboardDirection()
	{
		if(!enabled)
			return SwipeDirection.Null;

		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
			return SwipeDirection.Up;
		if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
			return SwipeDirection.Down;
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
			return SwipeDirection.Right;
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
			return SwipeDirection.Left;

		return SwipeDirection.Null;
	}

	private SwipeDirection GetTouchSwipeDirection()
	{
		// With time stopped no swipe is recognised; the touch stays in state 1 and is tested again
		// next frame.
		if(TimeManager.CompoundTimeScale() <= 0.0f)
			return SwipeDirection.Null;
		
		inputX = fFinalX - fInitialX;
		inputY = fFinalY - fInitialY;
		// When inputX is zero the float division yields positive or negative infinity, which the
		// rules below read as Up or Down; zero over zero cannot reach them because a zero distance
		// returns first.
		slope = inputY / inputX;

		fDistance = Mathf.Sqrt(Mathf.Pow(fFinalY - fInitialY, 2) + Mathf.Pow(fFinalX - fInitialX, 2));
		if (fDistance <= Screen.width / fSensitivity)
			return SwipeDirection.Null;

		// A slope steeper than 1 is vertical and a flatter one is horizontal. For a drag of (10,
		// 50) the slope is 5, so the result is Up. An exact diagonal (slope 1 or -1) matches no
		// rule and gives Null, so tracking goes on.
		if (inputX >= 0.0f && inputY > 0 && slope > 1)
			return SwipeDirection.Up;
		if (inputX <= 0.0f && inputY > 0.0f && slope < -1)
			return SwipeDirection.Up;

		if (inputX > 0 && inputY >= 0 && slope < 1 && slope >= 0)
			return SwipeDirection.Right;
		if (inputX > 0 && inputY <= 0 && slope > -1 && slope <= 0)
			return SwipeDirection.Right;

		if (inputX < 0 && inputY >= 0 && slope > -1 && slope <= 0)
			return SwipeDirection.Left;
		if (inputX < 0 && inputY <= 0 && slope >= 0 && slope < 1)
			return SwipeDirection.Left;

		if (inputX >= 0.0f && inputY < 0 && slope < -1)
			return SwipeDirection.Down;
		if (inputX <= 0.0f && inputY < 0 && slope > 1)
			return SwipeDirection.Down;

		return SwipeDirection.Null;
	}

	void OnEnable()
	{
		Start();
	}

	// Initialization
	private void Start()
	{
		fInitialX = 0.0f;
		fInitialY = 0.0f;

		fFinalX = 0.0f;
		fFinalY = 0.0f;

		inputX = 0.0f;
		inputY = 0.0f;

		iTouchStateFlag = 0;

		sSwipeDirection = SwipeDirection.Null;
	}

	// Update Loop
	private void Update ()
	{
		if (iTouchStateFlag == 0)
		{
			if (Input.GetMouseButtonDown(0))
			{
				fInitialX = Input.mousePosition.x;
				fInitialY = Input.mousePosition.y;

				sSwipeDirection = SwipeDirection.Null;

				iTouchStateFlag = 1; //Touch is initiated
			}
		}

		// This also runs in the frame of the press with the final point equal to the start, giving
		// distance 0 and Null, so real detection begins the next frame.
		if (iTouchStateFlag == 1)
		{
			fFinalX = Input.mousePosition.x;
			fFinalY = Input.mousePosition.y;

			sSwipeDirection = GetTouchSwipeDirection();
			if (sSwipeDirection != SwipeDirection.Null)
			{
				iTouchStateFlag = 2;
			}
		}

		// Both a detected swipe and a release return to state 0, and state 0 needs a fresh press,
		// so one held drag yields at most one direction.
		if (iTouchStateFlag == 2 || Input.GetMouseButtonUp(0))
		{
			iTouchStateFlag = 0;
		}
	}
}
