/*
 * Shows mission goal progress as an array of goal stars plus a slider, a text counter and a goal
 * icon. SetupProgressForLevel sets up the stars' visibility and labels for a mission, and
 * UpdateCurrentMissionProgress later marks stars complete against PersistentData.CurrentLevel.
 * Boss and VIP missions hide the first two stars, so only index 2 counts, and VIP missions replace
 * that last star with a chest. SetupVipMissionPassed is the alternative setup that hides every
 * star and shows only the chest and icon.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressMenu : MonoBehaviour
{
	[Serializable]
	public class GoalStar
	{
		public Image defaultStarImage;
		public GameObject starComplete;
		public TextMeshProUGUI labelGoal;
		public GameObject effetc;
		public Transform starToPunch;
		public GameObject chestReward, crownIcon;
	}

	[SerializeField]
	private bool animateStars;

	[SerializeField] 
	private GoalStar[] starsNShit;
	[SerializeField] 
	private Image imageProgressGoal;
	[SerializeField]
	private Slider sliderProgress;
	[SerializeField]
	private TextMeshProUGUI labelCurrentProgress;

	[SerializeField] private GameObject fillBar, backgroundFillBar; 
	
	[SerializeField] private float punchScaleDuration = 0.5f, punchScaleStarSize = 1.2f;
	
	private float startTime = -1f;

	private float[] goalTimings = new float[3] {-1f, -1f, -1f};
	private bool showDebugTimes = false;
	
	public IconManager iconManager;

	/// <summary>
	/// Set by SetSelectedLevel or SetupProgressForLevel, and required by RefreshMissionIcon.
	/// </summary>
	private MissionHandler levelSelected;
	private Sprite currentMissionSprite;

	public void SetSelectedLevel(MissionHandler level)
	{
		levelSelected = level;
	}

	public void RefreshMissionIcon()
	{
		currentMissionSprite =
			iconManager.GetProgressGoalIcon(PersistentData.currentCharacter, levelSelected);

		// A null sprite from the icon manager leaves whatever icon was shown before.
		if (currentMissionSprite != null)
		{
			imageProgressGoal.sprite = currentMissionSprite;
		}
	}

	public void SetupVipMissionPassed()
	{
		for (int i = 0; i < starsNShit.Length; i++)
		{
			starsNShit[i].defaultStarImage.enabled = false;
			starsNShit[i].starComplete.SetActive(false);
			starsNShit[i].labelGoal.enabled = false;
			//fill with chests
			if (i == starsNShit.Length - 1 && starsNShit[i].chestReward != null)
			{
				starsNShit[i].chestReward.SetActive(true);
			}
		}
		
		SetSelectedLevel(PersistentData.CurrentLevel);
		RefreshMissionIcon();
		imageProgressGoal.transform.parent.gameObject.SetActive(true);
	}

	public void SetupVipDescription()
	{
		starsNShit[starsNShit.Length - 1].crownIcon.SetActive(true);
	}
	
	public void SetupProgressForLevel(MissionHandler aLevel)
	{
		levelSelected = aLevel;

		// The chest is hidden first so that a previous VIP setup does not leave it visible on a
		// non-VIP mission.
		var chestReward = starsNShit[starsNShit.Length - 1].chestReward;
		if (chestReward != null)
		{
			chestReward.SetActive(false);
		}

		// Infinite levels skip the refresh and keep the previously shown icon.
		if (!(aLevel is InfiniteLevel))
		{
			RefreshMissionIcon();
		}

		bool bossLevel = aLevel is BossMission;
		bool vipLevel = aLevel.missionType == MissionType.Vip;
		
		//handle state
		for (int i = 0; i < starsNShit.Length; i++)
		{
			// Goal text is filled in for every star, including the ones hidden below.
			starsNShit[i].labelGoal.text = aLevel.GetGoalText(i);

			// Example: on a boss mission with three stars, indices 0 and 1 are hidden and only
			// index 2 is shown; a VIP mission also hides index 2's star and label and shows its
			// chest instead.
			if (bossLevel || vipLevel)
			{
				if (i < 2)
				{
					starsNShit[i].defaultStarImage.enabled = false;
					starsNShit[i].labelGoal.enabled = false;
					continue;
				}
			}

			starsNShit[i].defaultStarImage.enabled = true;
			starsNShit[i].labelGoal.enabled = true;

			if (vipLevel && i == starsNShit.Length - 1)
			{
				if (starsNShit[i].chestReward != null)
				{
					starsNShit[i].chestReward.SetActive(true);
				}
				starsNShit[i].defaultStarImage.enabled = false;
				starsNShit[i].labelGoal.enabled = false;
			}
		}
	}

	public void UpdateCurrentMissionProgress()
	{
		MissionHandler currentMissionHandler = PersistentData.CurrentLevel;

		sliderProgress.value = currentMissionHandler.CurrentProgressNormalized;

		if (labelCurrentProgress)
		{
			labelCurrentProgress.text = currentMissionHandler.currentProgress.ToString();
		}

		var bossLevel = currentMissionHandler is BossMission;
		var vipLevel = currentMissionHandler.missionType == MissionType.Vip;
		
		// The count is fixed at three, so this expects starsNShit to have at least three entries.
		for (int i = 0; i < 3; i++) {

			if ((bossLevel || vipLevel) && (i < 2)) 
				continue;
			
			bool isStarCompleted = currentMissionHandler.IsGoalComplete(i);
			// The punch plays only on the transition to complete, because starComplete is still
			// inactive at this point. It also needs an effect object, which is destroyed once the
			// tween ends.
			if (animateStars && isStarCompleted && !starsNShit[i].starComplete.activeSelf && starsNShit[i].effetc)
			{
				var effect = starsNShit[i].effetc;
				// SetUpdate(true) lets the punch play while the game's time scale is zero.
				starsNShit[i].starToPunch.DOPunchScale(Vector3.one * punchScaleStarSize, punchScaleDuration, 10, 1.0f)
					.SetUpdate(true).OnComplete(() =>
					{
						Destroy(effect);
					});
			}
			
			starsNShit[i].starComplete.SetActive(isStarCompleted);
		}
	}

	/// <summary>
	/// Example: aStars = 2 turns on stars 0 and 1, turns off star 2, and sets the slider to 2/3,
	/// about 0.667.
	/// </summary>
	public void UpdateProgress (int aStars)
	{
		for (int i = 0; i < aStars; i++) {
			starsNShit[i].starComplete.SetActive(true);
		}

		for (int i = aStars; i < 3; i++) {
			starsNShit[i].starComplete.SetActive(false);
		}

		sliderProgress.value = aStars / 3f;
	}
}
