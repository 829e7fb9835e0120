/*
 * Offers subscribers a daily stock of magnet power-ups during a run. Start shows the button with
 * the remaining count, or, when the stock is empty, a countdown label to the reset time. A
 * repeating 10-second invoke keeps that label current, and when the reset time arrives a ready
 * object replaces it. OnEnable may start a one-time tutorial that slows the game and blocks touch
 * until SetSubTutBool restores both. Using a magnet spawns a magnet and a multiplier at the
 * player, lowers the saved count and refreshes the buttons.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UseSubMagnetButton : MonoBehaviour
{
	[Header("UI Elements")]
	public GameObject availableMagnetsButton;
	public TextMeshProUGUI magnetsCount;
	public GameObject unavailableMagnetsButton;
	public TextMeshProUGUI magnetResetTimer;
	public GameObject readyMagnetObject;

	[Header("Tutorial Elements")]
	public GameObject tutorialPanel;
	public TextMeshProUGUI tutorialMessage;
	public Sprite tutorialImage;

	[Header("Time Elements")]
	public System.DateTime lastCheckedTime;

	[Header("Others")]
	public PlayerScript player;
	public GameModel gameModel;
	public int currentMagnetsCount;

	public PopUpMessager popUpMessager;

	void Start ()
	{
		if (SaveManager.Data.subscriptionDailyPowerUpsAvailable)
		{
			CheckForMagnets();
		}
	}

	void OnEnable()
	{
		if (!SaveManager.Data.subscriptionDailyPowerUpsAvailable 
			|| PersistentData.CurrentLevel is BossMission
			|| !SingletonMonoPrefab<Constants>.Instance.IsSubscribed)
		{
			return;
		}
		
		// Together, the three branches start the tutorial on every level except index 0 of a
		// non-infinite level, and only while it has not been shown.
		if (PersistentData.CurrentLevel.levelIndex == 0 &&
		    PersistentData.CurrentLevel is InfiniteLevel)
		{
			if (!SaveManager.Data.subMagnetsTutorialShown)
			{
				StartSubMagnetTutorial();
			}
		}
		else if (PersistentData.CurrentLevel.levelIndex != 0 &&
		         PersistentData.CurrentLevel is InfiniteLevel)
		{
			if (!SaveManager.Data.subMagnetsTutorialShown)
			{
				StartSubMagnetTutorial();
			}
		}
		else if (PersistentData.CurrentLevel.levelIndex != 0 &&
		         !(PersistentData.CurrentLevel is InfiniteLevel))
		{
			if (!SaveManager.Data.subMagnetsTutorialShown)
			{
				StartSubMagnetTutorial();
			}
		}
	}

	void CheckForMagnets ()
	{
		if (PersistentData.CurrentLevel is BossMission)
		{
			return;
		}

		currentMagnetsCount = SaveManager.Data.subscriptionMagnetsCount;

		if (currentMagnetsCount > 0)
		{
			availableMagnetsButton.SetActive(true);
			magnetsCount.text = currentMagnetsCount.ToString();

			unavailableMagnetsButton.SetActive(false);
		}
		else
		{
			if (SingletonMonoPrefab<Constants>.Instance.IsSubscribed)
			{
				availableMagnetsButton.SetActive(false);
				unavailableMagnetsButton.SetActive(true);
				// Polls every 10 seconds; TimerUpdate rewrites the label only when the minute
				// changes.
				InvokeRepeating("TimerUpdate", 0f, 10f);
				magnetResetTimer.text = GetMagnetResetTime();
			}
			else
			{
				availableMagnetsButton.SetActive(false);
				unavailableMagnetsButton.SetActive(false);
			}
		}
	}

	public void StartSubMagnetTutorial ()
	{
		popUpMessager.ShowMessage(Loc.Get("SUB_MAGNET_TUT"));
		gameModel.controller.touchController.enabled = false;
		gameModel.StartCoroutine("CRSlowDownTime");
		// The message hides after 6 seconds, while touch and time come back at 4 seconds through
		// SetSubTutBool.
		Timer.CreateAndStartTimer(6, () =>
		{
			popUpMessager.Hide();
		}, true);

		Invoke("SetSubTutBool", 4);
	}

	public void UseSubMagnet ()
	{
		popUpMessager.Hide();
		// Using a magnet also counts as finishing the tutorial and undoes its slowdown.
		SetSubTutBool();
		GameObject magnet = Instantiate(SingletonMono<MainObjRecycler>.Instance.magnet);
		Magnet magnetScript = magnet.GetComponent<Magnet>();
		// Both pick-ups last 15 seconds and start at the player's position.
		magnetScript.duration = 15f;
		magnet.transform.position = player.transform.position;

		GameObject multiplier = Instantiate(SingletonMono<MainObjRecycler>.Instance.multiplier);
		Multiplier multiplierScript = multiplier.GetComponent<Multiplier>();
		multiplierScript.duration = 15f;
		multiplier.transform.position = player.transform.position;

		// Recorded when the last magnet is about to be spent, giving TimerUpdate a starting
		// minute.
		if (SaveManager.Data.subscriptionMagnetsCount == 1)
		{
			lastCheckedTime = System.DateTime.Now;
		}

		SaveManager.Data.subscriptionMagnetsCount--;

		// The count is never stored below zero.
		if (SaveManager.Data.subscriptionMagnetsCount < 0)
		{
			SaveManager.Data.subscriptionMagnetsCount = 0;
		}

		//analytics
		Anl.LogEventPowerupUsedUiInteraction("Used","gamePlay","subscriptionMagnet", "Complete");

		CheckForMagnets();
	}

	void TimerUpdate ()
	{
		if (lastCheckedTime.Minute != System.DateTime.Now.Minute)
		{
			lastCheckedTime = DateTime.Now;
			magnetResetTimer.text = GetMagnetResetTime();
		}
	}

	string GetMagnetResetTime ()
	{
		DateTime currentTime        = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.GetLegitServerNowTime();
		DateTime lastPointChangeTime = DateTime.Now;

		if (SaveManager.Data.dailyReward.lastCheckin == null)
			lastPointChangeTime = currentTime;
		else
			lastPointChangeTime = DateTime.Parse(SaveManager.Data.dailyReward.lastCheckin);

		// 1439 minutes is 23 hours 59 minutes after the last check-in; for example, a check-in 10
		// hours ago leaves a span of 13 hours 59 minutes, shown as "13h 59m".
		DateTime endDateTime = lastPointChangeTime.AddMinutes(1439);

		TimeSpan span = endDateTime - currentTime;

		// Once the reset time has come, the refill UI shows, the timer stops and null is returned
		// as the label.
		if (span <= TimeSpan.Zero)
		{
			MidRunRefill();
			return null;
		}

		// Only the hour and minute parts are shown; seconds are dropped.
		int hours = span.Hours;
		int minutes = span.Minutes;

		string sentence =
			string.Format("{0}h {1}m", hours, minutes);

		return sentence;
	}

	void MidRunRefill ()
	{
		unavailableMagnetsButton.SetActive(false);
		readyMagnetObject.SetActive(true);
		CancelInvoke("TimerUpdate");
	}

	void SetSubTutBool ()
	{
		SaveManager.Data.subMagnetsTutorialShown = true;
		gameModel.StopCoroutine("CRSlowDownTime");
		gameModel.controller.touchController.enabled = true;
		// Resets the custom time scale to normal speed after the slowdown coroutine is stopped.
		TimeManager.CustomTimeScale = 1;
	}
}
