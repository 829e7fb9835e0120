/*
 * Drives one level pin on the map. Setup prepares regular and boss pins and SetupInfinite prepares
 * infinite-level pins. Both read stars, unlock state and cooldowns from save data, move the pin to
 * its map point and wire a release handler that logs analytics and calls back the owner. Just
 * after a new unlock, Setup hides parts of the pin that PopTweenAndTurnToGreen and
 * PopCompletedStars later animate back in. SetSelected switches the looping PinSelectionAnimation
 * on or off.
 */
using System;
using DG.Tweening;
using privozo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelLevel : MonoBehaviour
{
	public Color colorBossLevel      = Color.blue;
	public Color colorLevelNotReached = Color.red;
	public Color colorLevelPassed     = Color.green;
	public Color colorLevelInfinite   = Color.magenta;

	public Button3D      buttonLevelPanel;
	public Texture infinitelevelLockedTexture;
	public Texture infinitelevelEnabledTexture;
	public Animator      animationComponent;
	public MissionHandler        levelInfo;
	public PinSelectionAnimation pinAnimation;
	public GameObject    pinWithoutStars;
	public GameObject    pinWithStars;
	public GameObject    pinHead;
	public GameObject[]  starsCompleted;
	public GameObject[]  starsUncompleted;
	public TextMesh      levelText;
	public GameObject    arrow;
	[SerializeField]
	private GameObject   effetcForStarCompletion;
	[SerializeField]
	private GameObject   indicator;         //new star indicator
	
	[SerializeField]
	private TextMesh     labelRequiredStars;
	[SerializeField]
	private Transform    starsNeededBar;

	public GameObject lockIcon;

	[SerializeField] private SoundReference starPopSound;
	
	/// <summary>
	/// Spacing between star pops in PopCompletedStars and also the lifetime of each star's effect.
	/// </summary>
	[SerializeField] private float          delayBetweenStarExplosions  = 0.5f;
	[SerializeField] private float          punchScale                  = 1.1f;
	[SerializeField] private float          punchScaleForStar           = 3f;
	[SerializeField] private float          punchScaleTime              = 0.4f;
	[SerializeField] private float          punchScaleTimeForStar       = 1f;


	public void PopCompletedStars(Action onFinished)
	{
		// One second passes before the first star; star i then pops i × delayBetweenStarExplosions
		// later, so at the default 0.5 three stars pop at 1, 1.5 and 2 seconds.
		Timer.CreateAndStartTimer(1f, () =>
		{
			int     earnedStars = SaveManager.Data.GetStarsForLevel(levelInfo);
			float delay       = 0;
			for (int i = 0; i < earnedStars; i++)
			{
				// Copies the loop counter so each timer closure keeps its own index; capturing i
				// directly would make every closure see its final value.
				int currentStarIndex = i;
				Timer.CreateAndStartTimer(delay, () =>
				{
					starsCompleted[currentStarIndex].SetActive(true);
					starsUncompleted[currentStarIndex].SetActive(false);
					
					SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(starPopSound);
					starsCompleted[currentStarIndex].transform.DOPunchScale(Vector3.forward * punchScaleForStar, punchScaleTimeForStar, 10);

					var effect = Instantiate(effetcForStarCompletion, starsCompleted[currentStarIndex].transform).transform;
					effect.localPosition = Vector3.zero;
					Destroy(effect.gameObject, delayBetweenStarExplosions);
					
					// onFinished runs from the last star's timer; with zero earned stars no timer
					// is created and it is not called.
					if (currentStarIndex == earnedStars - 1)
					{
						onFinished();
					}
				}, false);
				delay += delayBetweenStarExplosions;
			}
		}, false);
	}

	public void PopTweenAndTurnToGreen()
	{
		// Colour, pin head and empty stars come back only once the punch tween completes.
		transform.DOPunchScale(Vector3.one * punchScale, punchScaleTime, 10).OnComplete(() =>
		{
			if (levelInfo is BossMission) SetPinColor(colorBossLevel,  0);
			else                          SetPinColor(colorLevelPassed, 0);
			pinHead.SetActive(true);
			for (int i = 0; i < 3; i++)
			{
				starsUncompleted[i].SetActive(true);
			}
		});
	}

	public void SetPinColor(Color color, int materialIndex)
	{
		// Sets _Color on one material slot of the starred pin; every caller here passes slot 0.
		Material[] allMaterials = pinWithStars.GetComponent<Renderer>().materials;
		allMaterials[materialIndex].SetColor("_Color", color);
	}

	public void SetNewMaterial(Texture newTexture, params int[] materialIndex)
	{
		for (int i = 0; i <= materialIndex.Length - 1; i++)
		{
			// Each listed slot gets the texture as _MainTex; SetupInfinite always passes slots 0
			// and 2.
			pinWithStars.GetComponent<Renderer>().materials[materialIndex[i]].SetTexture("_MainTex", newTexture);
		}
	}

	public void SetSelected(bool selected)
	{
		if (!selected)
		{
			// Disabling the animation cancels its tween in its OnDisable, and the scale reset
			// stops the pin staying at a mid-tween size; enabling restarts the loop from scale
			// one.
			pinAnimation.enabled  = false;
			transform.localScale = Vector3.one;
		}
		else
		{
			pinAnimation.enabled = true;
		}
	}

	public void Setup(MissionHandler mission, UnityAction<PanelLevel> onClick, Transform aMapPoint, Camera aCamera)
	{
		levelText.text    = mission.levelIndex.ToString();
		transform.localScale = Vector3.one;
		transform.position   = aMapPoint.position;

		transform.localEulerAngles = Vector3.zero;

		levelInfo = mission;
		
		var totalStars = SaveManager.Data.GetTotalStars();
		
		if (mission is BossMission)
		{
			// Boss pins are drawn 1.3 times larger.
			transform.localScale = Vector3.one * 1.3f;
			SetPinColor(colorBossLevel, 0);

			// Only the episode's final child gets the required-stars display.
			var isLastBoss = mission.transform.GetSiblingIndex() == mission.transform.parent.childCount - 1;
			if (isLastBoss && (!levelInfo.IsUnlocked || totalStars < mission.Episode.starsNeededForCompletion))
			{
				// Bar width is the collected fraction capped at 1; e.g. 12 stars of 30 gives 0.4.
				float barWidth = Mathf.Min((float) totalStars / mission.Episode.starsNeededForCompletion, 1);
				starsNeededBar.localScale = new Vector3(barWidth, starsNeededBar.localScale.y, starsNeededBar.localScale.z);
				labelRequiredStars        .gameObject.SetActive(true);
				levelText                 .gameObject.SetActive(false);
			}
			else
			{
				labelRequiredStars.gameObject.SetActive(false);
				levelText         .gameObject.SetActive(true);
			}
		}
		else if (levelInfo is InfiniteLevel) { }
		else
		{
			// Regular pins are coloured by unlock state; infinite pins keep their material colour
			// here.
			if (levelInfo.IsUnlocked) { SetPinColor(colorLevelPassed, 0); }
			else                      { SetPinColor(colorLevelNotReached, 0); }
		}

		if (levelInfo.IsUnlocked)
		{
			pinHead.SetActive(true);

			int currentStars = SaveManager.Data.GetStarsForLevel(levelInfo);
			// Both loops assume at most three stars per level, matching the three-element star
			// arrays.
			for (int i = 0; i < currentStars; i++)
			{
				starsCompleted[i].SetActive(true);
				starsUncompleted[i].SetActive(false);
			}

			for (int i = currentStars; i < 3; i++)
			{
				starsCompleted[i]  .SetActive(false);
				starsUncompleted[i].SetActive(true);
			}

			if (currentStars == 0)
			{
				// The lock icon shows on an episode's last boss until enough stars are collected,
				// even when its unlock flag is set.
				var isLastBoss    = mission.transform               .GetSiblingIndex() == mission.transform.parent.childCount - 1;
				if (isLastBoss && totalStars < mission.Episode.starsNeededForCompletion)
				{
					lockIcon.SetActive(true);
				}

				// Right after an unlock, a pin with no stars starts with its head and stars hidden
				// and the not-reached or boss colour; PopTweenAndTurnToGreen later brings back its
				// head, passed colour and empty stars.
				if (SaveManager.Data.newLevelUnlocked)
				{
					pinHead.SetActive(false);
					if (levelInfo is BossMission) { SetPinColor(colorBossLevel, 0); }
					else                          { SetPinColor(colorLevelNotReached, 0); }

					for (int i = 0; i < 3; i++)
					{
						starsCompleted[i].SetActive(false);
						starsUncompleted[i].SetActive(false);
					}
				}
			}
			else
			{
				// When a starred level's next level still has zero stars after an unlock, the
				// filled stars are hidden so PopCompletedStars can reveal them one at a time.
				if (SaveManager.Data.newLevelUnlocked)
				{
					var nextLevel = levelInfo.nextLevel;
					// Unity's object truth test treats a missing or destroyed next level as false.
					if (nextLevel)
					{
						int starCountForNextLevel = SaveManager.Data.GetStarsForLevel(nextLevel);
						if (SaveManager.Data.newLevelUnlocked && starCountForNextLevel == 0)
						{
							for (int i = 0; i < 3; i++)
								starsCompleted[i].SetActive(false);
						}
					}
				}
			}
		}
		else
		{
			pinHead.SetActive(false);
		}

		// Names the button object after the level index, e.g. "Pin Level 7".
		buttonLevelPanel.name     = "Pin Level " + levelInfo.levelIndex;
		buttonLevelPanel.m_camera = aCamera;

		// Computed once here and captured by the listener.
		string missionType = (levelInfo is BossMission) ? "boss fight" : "regular";
		buttonLevelPanel.onButtonRelease.AddListener(() =>
		{
			// Unlock state is read when the button is released, not at setup time.
			if (levelInfo.IsUnlocked)
			{
				Anl.LogEventForPin(buttonLevelPanel.gameObject, levelInfo.levelIndex, missionType);
			}
			else
			{
				Anl.LogEventForButtonLockedLevel(buttonLevelPanel.gameObject, levelInfo.levelIndex, missionType);
			}
			onClick(this);
		});
	}

	private bool LocalInfiniteLevelIsLocked()
	{
		// A level never played has no stored date and counts as available.
		string lastPlayed = SaveManager.Data.infiniteLevelsPlayedDates.Get(levelInfo.UniqueID);
		if (lastPlayed == null)
		{
			return false;
		}
		// The cooldown is configured in minutes; e.g. 30 minutes gives 1800 seconds, and the level
		// stays locked while any of them remain.
		int playDelayInSeconds = Constants.Config.minutesToWaitForInfiniteLevel * 60;
		var remainingTime      = TimeKeeper.Instance.SecondsRemaining(lastPlayed, playDelayInSeconds);
		if (remainingTime > 0)
		{
			return true;
		}
		return false;
	}

	public void SetupInfinite(MissionHandler mission, UnityAction<PanelLevel> onClick, Transform aMapPoint, Camera aCamera)
	{
		// Infinite pins show the score multiplier instead of a level number, e.g. "2x".
		levelText.text       = (mission as InfiniteLevel).scoreMultiplier + "x";
		transform.localScale = Vector3.one;
		transform.position   = aMapPoint.position;

		transform.localEulerAngles = Vector3.zero;

		levelInfo = mission;

		int stickersToUnlock = SaveManager.Data.GetStickersRequiredToUnlockInfiniteLevel(mission.levelIndex);
		// The guiding arrow appears only until the first infinite pin is tapped, and only on a pin
		// that needs no more stickers.
		bool showArrow = !SaveManager.Data.hasTappedFirstInfinite && stickersToUnlock == 0;
		if (showArrow)
		{
			arrow.SetActive(true);
			SetNewMaterial(infinitelevelEnabledTexture, new[] { 0, 2 });
			animationComponent.enabled = true;
		}

		// Missing stickers take priority; with none missing, the cooldown picks the locked or
		// enabled texture, overriding the texture set for the arrow.
		if (stickersToUnlock == 0)
		{
			if (LocalInfiniteLevelIsLocked())
			{
				SetNewMaterial(infinitelevelLockedTexture, new[] { 0, 2 });
				animationComponent.enabled = false;
			}
			else
			{
				SetNewMaterial(infinitelevelEnabledTexture, new[] { 0, 2 });
				animationComponent.enabled = true;
			}
		}
		else
		{
			SetNewMaterial(infinitelevelLockedTexture, new[] { 0, 2 });
			animationComponent.enabled = false;
		}

		string lockType = string.Empty;
		int    secondsRemainingToPlay = 0;
		// lockType is passed with the locked-level analytics event to tell why the pin was locked,
		// and stays empty when the pin is playable.
		if (stickersToUnlock > 0)
		{
			lockType = "_stickers";
		}
		else
		{
			var lastPlayedTime = SaveManager.Data.infiniteLevelsPlayedDates.Get(levelInfo.UniqueID);
			// Remaining seconds are captured here, so a pin set up during a cooldown still logs as
			// locked after the cooldown ends, until Setup runs again.
			secondsRemainingToPlay = TimeKeeper.Instance.SecondsRemaining(lastPlayedTime, Constants.Config.minutesToWaitForInfiniteLevel * 60);
			if (secondsRemainingToPlay > 0)
			{
				lockType = "_cooldown";
			}
		}

		buttonLevelPanel.name     = "Pin Level Infinite " + levelInfo.levelIndex;
		buttonLevelPanel.m_camera = aCamera;
		buttonLevelPanel.onButtonRelease.AddListener(() =>
		{
			if (stickersToUnlock > 0 || secondsRemainingToPlay > 0)
			{
				Anl.LogEventForButtonLockedLevel(buttonLevelPanel.gameObject, levelInfo.levelIndex, "endless", lockType);
			}
			else
			{
				Anl.LogEventForPin(buttonLevelPanel.gameObject, levelInfo.levelIndex, "endless");
			}
			onClick(this);
		});
	}

	private void OnEnable()
	{
		// Re-shows the arrow when the pin is re-enabled; before levelInfo is assigned the is test
		// fails and nothing happens.
		if (levelInfo is InfiniteLevel && !SaveManager.Data.hasTappedFirstInfinite)
		{
			int stickersToUnlock = SaveManager.Data.GetStickersRequiredToUnlockInfiniteLevel(levelInfo.levelIndex);
			bool showArrow = stickersToUnlock == 0;
			if (showArrow)
			{
				arrow.SetActive(true);
			}
		}
	}

	public void OnPushed()
	{
		if (levelInfo is InfiniteLevel)
		{
			// Only the first tap on an infinite pin records the flag, hides the arrow and saves;
			// later taps change nothing here.
			if (!SaveManager.Data.hasTappedFirstInfinite)
			{
				SaveManager.Data.hasTappedFirstInfinite = true;
				arrow.SetActive(false);
				
				SaveManager.Instance.SaveLocally();
			}
		}
	}
}
