/*
 * Sends a tutorial message built from the inspector fields to the GameController, then deactivates
 * its own GameObject so it fires once. With triggerOnStart, it fires from Start after delay
 * real-time seconds. Otherwise it listens to the base trigger's onEnter event and fires when any
 * collider except one named vacuumCollider enters.
 */
using UnityEngine;
using System.Collections;

public class TutorialTrigger : ColliderTrigger 
{
	[Header("Analytics Data")]
	public int tutId;
	public string tutName;
	public TouchController.SwipeDirection directionToSwipe;
	public bool enableControlAfter;
	public string message;
	public bool triggerOnStart;
	public bool waitForObstacleClick;
	public bool showKwamiMessage;
	public bool showVideo;
	
	[Header("------------------")]
	public bool stopTime = true;
	public string videoPath = string.Empty;
	public float delay = 2;
	
	private IEnumerator Start()
	{
		if (triggerOnStart)
		{
			// This is a real-time wait, so it still elapses when the time scale is 0.
			yield return new WaitForSecondsRealtime(delay);
			SingletonMono<GameController>.Instance.OnShowTutorialMessage(
				new TutorialInfo(
					tutName,
					tutId,
					Loc.Get(message),
					directionToSwipe,
					enableControlAfter, 
					stopTime, 
					delay,
					waitForObstacleClick,
					showKwamiMessage,
					showVideo,
					videoPath));
			
			gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		if (!triggerOnStart)
		{
			onEnter += OnEnteredTutorialTrigger;
		}
	}

	void OnDestroy()
	{
		onEnter -= OnEnteredTutorialTrigger;
	}

	protected virtual void  OnEnteredTutorialTrigger (Collider collider, ColliderTrigger aTrigger)
	{
		// The vacuum collider is ignored, and the trigger stays active for the next enter.
		if (collider.gameObject.name == "vacuumCollider")
		{
			return;
		}

		SingletonMono<GameController>.Instance.OnShowTutorialMessage(new TutorialInfo(tutName, 
			tutId,
			Loc.Get(message), 
			directionToSwipe, 
			enableControlAfter, 
			stopTime, 
			delay,
			waitForObstacleClick,
			showKwamiMessage,
			showVideo, 
			videoPath));

		gameObject.SetActive(false);
	}	
}
