/*
 * Drives the main menu's level map, level-detail panel, character picker and daily-reward and
 * subscription popups. Start creates a UI copy of each character prefab and hands them to the
 * character selector. PopulateLadyblog builds one pin per episode level and one per infinite
 * level, then places the scroll view, or plays a scroll-and-reveal sequence when a level was newly
 * unlocked. Picking a pin calls UpdateLevelDetails or UpdateLevelDetailsForInfiniteLevel, which
 * store it in currentSelectedLevel. The description, timer and character-filter methods all read
 * that field, so a pin must be selected before OnTickSecond or NextCharacter runs.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using privozo;
using TMPro;

public class MainMenuView : MonoBehaviour
{
	/// <summary>
	/// Ease used for the 2-second scroll from the penultimate unlocked pin to the newly unlocked
	/// one in PopulateLadyblog.
	/// </summary>
	public Ease newLevelEaseType = Ease.Flash;
	[SerializeField] private ShopController shopController;
	[SerializeField] Color bossPinColor;
	/// <summary>
	/// Shown while ShowDailyReward waits for a rewarded ad; RVAdIsReady swaps it for
	/// RVLoadedButton.
	/// </summary>
	[SerializeField] public UnityEngine.GameObject RVLoadingButton;
	[SerializeField] public UnityEngine.GameObject RVLoadedButton;
	[SerializeField] public Button buttonPlay;
	[SerializeField] Button buttonClosePanelLevel;
	[SerializeField] Button buttonOpenShop;
	[SerializeField] ShopController panelShop;

	/// <summary>
	/// Scene instances made in Start, one per prefab and at the same index as characters3Dprefabs.
	/// </summary>
	GameObject[] characters3D;
	GameObject[] characters3Dprefabs;
	[SerializeField] Image characterBackground;
	[SerializeField] Sprite[] characterBackgroundsAssets;
	[SerializeField] RawImage imageMissionBackground;
	[SerializeField] Ticker infiniteLevelsTicker;
	/// <summary>
	/// Turned on with input3DDisabler while the unlock animation runs, and turned off in its
	/// OnComplete.
	/// </summary>
	[SerializeField] GameObject input2DBlocker;
	[SerializeField] GameObject input3DDisabler;
	[SerializeField] TextMeshProUGUI labelLevelScore;
	[SerializeField] TextMeshProUGUI labelMissionDescription;
	[SerializeField] TextMeshProUGUI labelMissionTitle;
	[SerializeField] TextMeshProUGUI labelMissionLevel;
	[SerializeField] Camera mainCamera3D;
	[SerializeField] MainMenuModel model;
	public GameObject parentForDailyRewardMenu;
	[SerializeField] GameObject prefabLevelCompleteEffetc;
	[SerializeField] SoundReference unlockNewLevelSound;
	[SerializeField] ProgressMenu progressMenu;
	/// <summary>
	/// ShowDailyReward replaces this with the slots found under parentForDailyRewardMenu. Slot i
	/// shows config streak day i, so there must be at least as many slots as dailyRewardStreak
	/// entries.
	/// </summary>
	[SerializeField] DailyRewardSlut[] rewardSlots;
	/// <summary>
	/// Scene name to texture lookup read by GetSceneTexture.
	/// </summary>
	[SerializeField] ScenNameToTexture sceneNamesAndTheirTextures;
	[SerializeField] GameObject sliderProgress;
	[SerializeField] GameObject characterNotAvailable;
	[SerializeField] public ChestRewardMenu panelChestReward;

	[Header("Subscription Discount Elements")]
	public TextMeshProUGUI[] subDiscountTimerLabels;
	public GameObject[] subDiscountObjects;
	[SerializeField]
	bool CheckForDiscount;
	[Header("Subscription pop-up elements")]
	[SerializeField]
	private GameObject subscriptionPopUp;
	[SerializeField]
	private TextMeshProUGUI removeAdsText;
	[SerializeField]
	private TextMeshProUGUI dailyLb;
	[SerializeField]
	private TextMeshProUGUI dailyBf;
	[SerializeField]
	private TextMeshProUGUI dailyMagnet;


	/// <summary>
	/// Index into missionCharacters, not into characters3D; NextCharacter keeps it in range with
	/// mod.
	/// </summary>
	int selectedCharacter;
	/// <summary>
	/// The characters from charSelector.GetAllChars() that the current level allows, in the
	/// selector's order; rebuilt for each selected level.
	/// </summary>
	GameObject[] missionCharacters;

	[Header("Others")]
	public CharacterSelector charSelector;
	public UpgradePanelCharSelectionController upgradePanelSelectionController;
	public CharacterManager characterManager;

	public RectTransform panelScrollView;

	public Transform parentForBulletPointsOn3DMap;
	public Transform parentForBulletPointsOn3DMapInfinite;

	public GameObject prefabPanelLevel;
	public GameObject prefabPanelLevelInfinite;

	[SerializeField] float finishLevelEffetcLength = 2f;
	/// <summary>
	/// Both offsets are added to the negated pin height in GetPanelPositionForLevel. This one is
	/// used when jumping to the last played pin.
	/// </summary>
	[SerializeField] float pinPositionToCameraOffsetLastPlayed = -100.0f;
	[SerializeField] float pinPositionToCameraOffsetLastUnlocked = -100.0f;

	public GameObject highscore;
	public RatePopUp ratePopUp;
	/// <summary>
	/// Set by the two UpdateLevelDetails methods and read by every description, timer and
	/// character-availability method below.
	/// </summary>
	public PanelLevel currentSelectedLevel;
	public FacebookPanel fbPanel;
	public StarterPackPanel panelStarterPack;

	/// <summary>
	/// Reset to null and refilled by PopulateLadyblog: the last pin, in episode order, whose level
	/// is unlocked. BlockMapForTutorial keeps its button clickable.
	/// </summary>
	public PanelLevel lastUnlockedLevel;

	public MainMenuTutorialManager mainMenuTut;

	public MenuActivator mapMenu;
	public MapUnlocker mapUnlocker;
	public MenuActivator menuLevelDetails;
	public Toggle music;
	public Toggle sound;
	public Toggle localNotifications;



	/// <summary>
	/// SetupInfiniteLevels appends to this list and CheckInfiniteLevelsStatus reads it; nothing
	/// here removes entries.
	/// </summary>
	[Header("Infinite Levels")] public List<GameObject> infiniteLevelsGameObjects = new List<GameObject>();

	/// <summary>
	/// Hides the loaded-ad button and writes the doubled reward amount for the current streak day
	/// as an "Nx" label.
	/// </summary>
	public void Update2XRewardButtonAndAmount()
	{
		RVLoadedButton.SetActive(false);
		// The config streak array and rewardSlots share the streak index, so for example an amount
		// of 3 on today's entry shows "6x" on today's slot.
		var todayReward = Constants.Config.dailyRewardStreak[model.DailyRewardStreakIndex];
		rewardSlots[model.DailyRewardStreakIndex].labelAmount.text = $"{todayReward.amount * 2}x";
	}

	void Start()
	{
		// One UI instance is made per prefab, so characters3D and characters3Dprefabs stay
		// index-aligned.
		characters3Dprefabs = characterManager.characterPrefabs;
		characters3D = new GameObject[characters3Dprefabs.Length];

		for (int i = 0; i < characters3D.Length; i++)
		{
			GameObject character;

			// A prefab may name a separate model for menus; that model is copied when present,
			// otherwise the prefab itself is copied.
			if (characters3Dprefabs[i].GetComponent<CharacterInformation>().customCharacterForUI != null)
			{
				character = Instantiate(characters3Dprefabs[i].GetComponent<CharacterInformation>().customCharacterForUI);
			}
			else
			{
				character = Instantiate(characters3Dprefabs[i]);
			}

			// Assigning transform.parent keeps the instance's world position rather than resetting
			// it to the holder's origin.
			character.transform.parent = charSelector.charHolder;
			var characterInfo = character.GetComponent<CharacterInformation>();
			characterInfo.SetCharacterForMainMenuLevelSelection();
			characters3D[i] = character;
		}

		// The selector gets the scene instances, while the upgrade panel gets the prefabs.
		charSelector.SetAllCharacters(characters3D);
		upgradePanelSelectionController.Initialize(characters3Dprefabs);

		removeAdsText.text = Loc.Get("removeAds");
		// The int is concatenated with the currency symbol string, giving "2000" followed by the
		// symbol as the format argument.
		dailyLb.text = Loc.Get("CHECK_OUT_ALL_OUR_SUBSCRIPTION_PROMO", (2000 +
				SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(Currency.Ladybugs)));
		dailyBf.text = Loc.Get("CHECK_OUT_ALL_OUR_SUBSCRIPTION_PROMO", (20 +
				SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(Currency.Butterflies)));
		// The magnet line passes a literal argument with a tab and a newline instead of a currency
		// symbol.
		dailyMagnet.text = Loc.Get("CHECK_OUT_ALL_OUR_SUBSCRIPTION_PROMO", " 3\t\n");

		if (CheckForDiscount)
		{
			CheckForSubscriptionDiscount();
		}
	}

	private void CheckForSubscriptionDiscount()
	{
		// Null entries in either array are skipped, so slots can be left empty in the inspector.
		// Every label gets the same remaining-time string.
		if (SaveManager.Data.SubscriptionDiscountIsActive())
		{
			
			foreach(var timerLabel in subDiscountTimerLabels)
            {
				//Assume that all timers are synced
				if (timerLabel != null)
				{
					timerLabel.text = SaveManager.Data.GetSubscriptionDiscountTimeLeft();
				}
            }

			foreach (var discountObject in subDiscountObjects)
			{
				if (discountObject != null)
				{
					discountObject.SetActive(true);
				}
			}

		}
		else
		{
			foreach (var discountObject in subDiscountObjects)
			{
				if (discountObject != null)
				{
					discountObject.SetActive(false);
				}
			}
		}
	}

	public void ActivateFacebookPanel()
	{
		fbPanel.Activate();
	}

	public void UnblockMap()
	{
		// GetComponentsInChildren without arguments skips inactive objects, so pins that are
		// disabled at this moment are not re-enabled.
		Button3D[] listbutton3D = panelScrollView.GetComponentsInChildren<Button3D>();
		foreach (Button3D aButton in listbutton3D)
		{
			aButton.enabled = true;
		}

		// The ScrollRect is expected two levels above the scroll content, for example content,
		// then viewport, then scroll view.
		ScrollRect aScrollRect = panelScrollView.transform.parent.parent.GetComponent<ScrollRect>();
		aScrollRect.enabled = true;
	}


	/// <summary>
	/// With exceptCurrentPin true, only lastUnlockedLevel's button stays enabled. If
	/// lastUnlockedLevel is null, no button is changed at all. With false, every active pin button
	/// is disabled. Scrolling is turned off in both cases.
	/// </summary>
	public void BlockMapForTutorial(bool exceptCurrentPin)
	{
		Button3D[] listbutton3D = panelScrollView.GetComponentsInChildren<Button3D>();
		foreach (Button3D aButton in listbutton3D)
		{
			if (exceptCurrentPin)
			{
				if (lastUnlockedLevel != null)
				{
					if (aButton != lastUnlockedLevel.buttonLevelPanel)
					{
						aButton.enabled = false;
					}
					else
					{
						aButton.enabled = true;
					}
				}
			}
			else
			{
				aButton.enabled = false;
			}
		}

		ScrollRect aScrollRect = panelScrollView.transform.parent.parent.GetComponent<ScrollRect>();
		aScrollRect.enabled = false;
	}

	public void DeactivateFacebookPanel()
	{
		fbPanel.Deactivate();
	}

	public void DeactivateMap()
	{
		mapMenu.Deactivate();
	}

	public void HideDailyRewardMenu()
	{
		input3DDisabler.SetActive(false);
		parentForDailyRewardMenu.SetActive(false);
	}

	/// <summary>
	/// Refreshes the cooldown text of currentSelectedLevel; it needs a selected level.
	/// </summary>
	public void OnTickSecond()
	{
		UpdateInfiniteLevelTime();
	}

	/// <summary>
	/// Syncs the settings toggles from saved data, then creates a pin for each level of each
	/// episode, in LevelManager order.
	/// </summary>
	public void PopulateLadyblog(UnityEngine.Events.UnityAction<PanelLevel> aActionOnClick)
	{
		music.isOn = SaveManager.Data.isMusicOn;
		sound.isOn = SaveManager.Data.isSoundOn;
		localNotifications.isOn = SaveManager.Data.allowLocalNotifications;

		lastUnlockedLevel = null;
		PanelLevel penultimUnlockedLevel = null;
		PanelLevel focusedLevel = null;
		int count = 0;
		foreach (EpisodeInfo e in SingletonMonoPrefab<LevelManager>.Instance.episodes)
		{
			// count is the episode's position in the list; a map region is locked when the
			// episode's first level is still locked.
			if (e.levels[0].IsUnlocked == false) mapUnlocker.Lock(count);

			for (int i = 0; i < e.levels.Length; ++i)
			{
				MissionHandler mission = e.levels[i];
				PanelLevel aPanelLevel = Instantiate(prefabPanelLevel, panelScrollView).GetComponent<PanelLevel>();
				// The first pin created becomes the focus, and any later pin whose level index
				// equals the saved last played level replaces it. If no level matches, the map
				// centers on the first pin.
				if (mission.levelIndex == SaveManager.Data.lastPlayedLevel || focusedLevel == null)
				{
					focusedLevel = aPanelLevel;
				}

				// Anchors are looked up by child index, so the anchor parent needs its children
				// ordered by level index, with at least as many children as the highest index plus
				// one.
				Transform levelAnchor = parentForBulletPointsOn3DMap.GetChild(mission.levelIndex);
				aPanelLevel.Setup(mission, aActionOnClick, levelAnchor, mainCamera3D);

				// Shifts the last two unlocked pins along. For example, with levels 0 to 4
				// unlocked and 5 locked, the last is pin 4 and the penultimate is pin 3.
				if (aPanelLevel.levelInfo.IsUnlocked)
				{
					penultimUnlockedLevel = lastUnlockedLevel;
					lastUnlockedLevel = aPanelLevel;
				}
			}

			++count;
		}

		// The anchors are hidden once every pin has been given its anchor.
		parentForBulletPointsOn3DMap.gameObject.SetActive(false);


		// Computed before the branch because the unlock tween's closure uses it as its target.
		var panelPosForLastUnlockedLevel = GetPanelPositionForLevel(lastUnlockedLevel, pinPositionToCameraOffsetLastUnlocked);


		// The flag is cleared before anything else, so the reveal plays once per unlock. With no
		// penultimate pin, the flag is still cleared and the scroll position is left as it is.
		if (SaveManager.Data.newLevelUnlocked)
		{
			SaveManager.Data.newLevelUnlocked = false;
			if (penultimUnlockedLevel)
			{
				// Both input blockers stay on for the whole sequence: star pop, then scroll, then
				// reveal. They are turned off inside the innermost OnComplete.
				input2DBlocker.SetActive(true);
				input3DDisabler.SetActive(true);

				var panelPosForPenultimUnlockedLevel = GetPanelPositionForLevel(penultimUnlockedLevel, pinPositionToCameraOffsetLastUnlocked);
				// Jumps to the penultimate pin first, so the later tween visibly scrolls to the
				// new one.
				panelScrollView.anchoredPosition3D = panelPosForPenultimUnlockedLevel;

				penultimUnlockedLevel.PopCompletedStars(() =>
				{
					panelScrollView.DOLocalMove(panelPosForLastUnlockedLevel, 2f).SetEase(newLevelEaseType).OnComplete(() =>
					{
						lastUnlockedLevel.PopTweenAndTurnToGreen();
						SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(unlockNewLevelSound);					
						// The effect is parented to the new pin at its local origin and destroyed
						// after finishLevelEffetcLength seconds.
						Transform particleSystem = Instantiate(prefabLevelCompleteEffetc, lastUnlockedLevel.transform).transform;
						particleSystem.localPosition = Vector3.zero;
						Destroy(particleSystem.gameObject, finishLevelEffetcLength);
						input3DDisabler.SetActive(false);
						input2DBlocker.SetActive(false);

						// Triggers on nonzero multiples of rateMeLevel. For example, with
						// rateMeLevel 10, completing index 20 qualifies while index 0 does not.
						// Storing the index keeps the same level from prompting twice.
						if (penultimUnlockedLevel.levelInfo.levelIndex % Constants.Config.rateMeLevel == 0 && penultimUnlockedLevel.levelInfo.levelIndex > 0)
						{
							OperationalManager.Log("Rate Me reached");
							if (!PersistentSelfGeneratingSingleton<RateMgr>.Instance.GetNeverShow() && PersistentSelfGeneratingSingleton<RateMgr>.Instance.GetLastLevelRated() < penultimUnlockedLevel.levelInfo.levelIndex)
							{
								OperationalManager.Log("Rating");
								PersistentSelfGeneratingSingleton<RateMgr>.Instance.SetLastLevelRated(penultimUnlockedLevel.levelInfo.levelIndex);
								ratePopUp.gameObject.SetActive(true);
							}
						}

						// The analytics event is sent only for boss levels with bossCanDie set;
						// the visible lock icon picks which event name is logged.
						if (lastUnlockedLevel.levelInfo is BossMission)
						{
							if ((lastUnlockedLevel.levelInfo as BossMission).bossCanDie)
								Anl.Log(lastUnlockedLevel.lockIcon.activeSelf ? Anl.Event.unlocking_new_boss_episode : Anl.Event.unlocking_new_level,
									Anl.Params.episodeName, lastUnlockedLevel.levelInfo.Episode.name,
									Anl.Params.gateID, lastUnlockedLevel.levelInfo.levelIndex,
									Anl.Params.userStars, SaveManager.Data.GetTotalStars());
						}
					});
				});
			}
		}
		else
		{
			// With no new unlock, the map jumps straight to the focused pin using the last-played
			// offset.
			panelScrollView.anchoredPosition3D = GetPanelPositionForLevel(focusedLevel, pinPositionToCameraOffsetLastPlayed);
		}

		// SetupInfiniteLevels reads these anchors and then destroys their parent.
		parentForBulletPointsOn3DMapInfinite.gameObject.SetActive(false);
		SetupInfiniteLevels(aActionOnClick);
	}

	public void PopulateShop()
	{
		shopController.PopulateShop();
	}

	public void ShowStarterPack()
	{
		// Init's result decides whether the pack is shown; the session flag is set only when it
		// is.
		if (panelStarterPack.Init())
		{
			Anl.LogShopEntered("2", "starterPackPopUp", "general", "mainMenu");
			panelStarterPack.gameObject.SetActive(true);
			SingletonMonoPrefab<Constants>.Instance.wasShownStarterPackThisSession = true;
		}
	}


	/// <summary>
	/// Records the show time from TimeKeeper's server time and restarts the level counter used for
	/// the promo condition.
	/// </summary>
	public void ShowSubscriptionPromo()
	{
		subscriptionPopUp.SetActive(true);
		SingletonMonoPrefab<Constants>.Instance.showedSubscriptionPromoOnSessionStart = true;
		SingletonMonoPrefab<Constants>.Instance.lastTimeSubscriptionPromoWasShowed = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.GetLegitServerNowTime();
		SingletonMonoPrefab<Constants>.Instance.levelsPassedForSubscriptionCondition = 0;
		Anl.LogEventSubscriptionUiInteraction("Impression", Anl.lastSubscriptionLocation.ToString(), "Impression");
	}

    void OnDisable()
    {
        // Removes the handler that ShowDailyReward may have added; removing a handler that was
        // never added does nothing for a C# event.
        PersistentSelfGeneratingSingleton<AdsManager>.Instance.OnRewAdReady -= RVAdIsReady;
    }

    void RVAdIsReady()
    {
        RVLoadingButton.SetActive(false);
        RVLoadedButton.SetActive(true);
    }

    public void ShowDailyReward()
	{
		input3DDisabler.SetActive(true);
		// The slots are fetched again on each opening, including inactive children.
		rewardSlots = parentForDailyRewardMenu.GetComponentsInChildren<DailyRewardSlut>(true);

        // If an ad is ready, the loaded button is shown at once. Otherwise the loading button
        // stays until OnRewAdReady calls RVAdIsReady.
        if (PersistentSelfGeneratingSingleton<AdsManager>.Instance.IsAdReady())
        {
            RVAdIsReady();
        }
        else
        {
            PersistentSelfGeneratingSingleton<AdsManager>.Instance.OnRewAdReady += RVAdIsReady;
            RVLoadingButton.SetActive(true);
            RVLoadedButton.SetActive(false);
        }

        parentForDailyRewardMenu.SetActive(true);

		Anl.LogEventForDailyMissionImpression( model.DailyRewardStreakIndex);

		// Days before the streak index are marked collected. The streak day is marked as today, or
		// as the last day if it is the final config entry. Later days only get their data. For
		// example, with 7 entries and index 2, days 0 and 1 are collected, day 2 is today and days
		// 3 to 6 are plain.
		for (int i = 0; i < Constants.Config.dailyRewardStreak.Length; i++)
		{
			var dayReward = Constants.Config.dailyRewardStreak[i];
			rewardSlots[i].SetDay(dayReward, i);

			if (i < model.DailyRewardStreakIndex)
			{
				rewardSlots[i].SetAsCollected();
				continue;
			}

			if (i == model.DailyRewardStreakIndex)
			{
				if (i != Constants.Config.dailyRewardStreak.Length- 1)
				{
					rewardSlots[i].SetAsToday();
				}
				else
				{
					rewardSlots[i].SetAsLastDay();
				}
			}
		}
	}

	public void InitShop()
	{
		panelShop.ScrollPosInit();
	}

	public void SendToShop()
	{
		Anl.LogShopEntered("0", "mainShop", "general", "infinitePanelLevel");
		// Invoking the buttons' onClick runs their listeners in this order, closing the level
		// panel before the shop opens.
		buttonClosePanelLevel.onClick.Invoke();
		buttonOpenShop.onClick.Invoke();
		panelShop.ScrollToTop();
	}

	public void ShowPlayerHowBrokeHisAssIs()
	{
		// Shows the locked text and disables Play. When the timer created with 2 fires, it
		// restarts the ticker at a 1-second interval and re-enables Play.
		infiniteLevelsTicker.StopTicker();
		labelMissionDescription.text = Loc.Get("levelIsLocked");
		buttonPlay.interactable = false;
		
		
		Timer.CreateAndStartTimer(2, () =>
		{
			infiniteLevelsTicker.StartTicker(1f);
			buttonPlay.interactable = true;
		});
	}

	/// <summary>
	/// Boss levels take their text from the level index: a multiple of 5 but not of 10 reads
	/// CONFRONT, and a multiple of 10 reads DEFEAT. For example, 15 confronts and 20 defeats. Other
	/// boss indices leave the label unchanged.
	/// </summary>
	void UpdateDescription()
	{
		if (currentSelectedLevel.levelInfo.IsUnlocked)
		{
			if (currentSelectedLevel.levelInfo is BossMission)
			{
				// The key is "EPISODE_TITLE_0" followed by the episode number minus one, so
				// episode 3 reads key "EPISODE_TITLE_02".
				string episodeName = Loc.Get("EPISODE_TITLE_0" + (currentSelectedLevel.levelInfo.Episode.Number - 1)); 
				if (currentSelectedLevel.levelInfo.levelIndex % 5 == 0 && currentSelectedLevel.levelInfo.levelIndex % 10 != 0)
				{
					labelMissionDescription.text = Loc.Get("CONFRONT") + " " + episodeName;
				}
				else if (currentSelectedLevel.levelInfo.levelIndex % 10 == 0)
				{
					labelMissionDescription.text = Loc.Get("DEFEAT") + " " + episodeName;
				}

				// Unlike UpdateLevelDetails, this check does not exclude index 0, since 0 % 10 is
				// 0.
				if (currentSelectedLevel.levelInfo.levelIndex % 10 == 0 && !HasEnoughStars())
				{
					ShowStarsNeededMessage();
				}
			}
			else
			{
				labelMissionDescription.text = currentSelectedLevel.levelInfo.Description;
			}
		}
		else
		{
			progressMenu.gameObject.SetActive(false);
			labelMissionDescription.text = Loc.Get("levelIsLocked");
		}
	}

	bool HasEnoughStars()
	{
		// The episode is the EpisodeInfo on the level's transform parent, and it is compared
		// against stars earned across all levels.
		var episode = currentSelectedLevel.levelInfo.transform.parent.GetComponent<EpisodeInfo>();
		var starsOwned = SaveManager.Data.GetTotalStars();
		return starsOwned >= episode.starsNeededForCompletion;
	}

	int StarsNeeded()
	{
		var episode = currentSelectedLevel.levelInfo.transform.parent.GetComponent<EpisodeInfo>();
		var starsOwned = SaveManager.Data.GetTotalStars();
		// For example, 60 needed and 45 owned gives 15; the result would be negative if enough
		// stars are owned, but it is only shown when stars are short.
		return episode.starsNeededForCompletion - starsOwned;
	}

	void ShowStarsNeededMessage()
	{
		labelMissionDescription.text = Loc.Get("starsNeededTotalToBeatLevel", StarsNeeded());
		buttonPlay.interactable = false;
	}

	/// <summary>
	/// Activates the detail panel and stops the infinite-level ticker. currentSelectedLevel is
	/// assigned before ShowDefaultCharacter and UpdateDescription because both read it.
	/// </summary>
	public void UpdateLevelDetails(PanelLevel aLevel)
	{
		menuLevelDetails.Activate();
		infiniteLevelsTicker.StopTicker();
		currentSelectedLevel = aLevel;
		highscore.SetActive(false);

		progressMenu.SetSelectedLevel(currentSelectedLevel.levelInfo);

		ShowDefaultCharacter();

		// Every label on Play is reset, since UpdateInfiniteLevelTime may have replaced the text
		// with a price.
		var labels = buttonPlay.GetComponentsInChildren<TextMeshProUGUI>();
		for (int i= 0; i<labels.Length; i++)
		{
			labels[i].text = Loc.Get("play");
		}

		UpdateDescription();
		labelMissionTitle.text =  currentSelectedLevel.levelInfo.MissionTitleTranslated;
		labelMissionLevel.text = currentSelectedLevel.levelInfo.MissionLevelTranslated;

		// progress & button status
		if (currentSelectedLevel.levelInfo.IsUnlocked)
		{
			int stars = SaveManager.Data.GetStarsForLevel(currentSelectedLevel.levelInfo);
			progressMenu.SetupProgressForLevel(currentSelectedLevel.levelInfo);
			progressMenu.UpdateProgress(stars);

			buttonPlay.gameObject.SetActive(true);
			buttonPlay.interactable = true;
			progressMenu.gameObject.SetActive(true);
			// The star gate runs after Play is enabled, so it can disable it again; index 0 is
			// never gated here.
			if (currentSelectedLevel.levelInfo.levelIndex % 10 == 0 && currentSelectedLevel.levelInfo.levelIndex != 0 && !HasEnoughStars())
			{
				ShowStarsNeededMessage();
			}
		}
		else
		{
			buttonPlay.interactable = false;
			progressMenu.gameObject.SetActive(false);
			labelMissionDescription.text = Loc.Get("levelIsLocked");
		}

		menuLevelDetails.GetComponent<PanelLevelDetails>().ListFriendsProgress(aLevel.levelInfo.levelIndex);
	}

	/// <summary>
	/// The level label is the index plus two followed by "X", so index 0 shows "2X".
	/// </summary>
	public void UpdateLevelDetailsForInfiniteLevel(PanelLevel aLevel)
	{
		menuLevelDetails.Activate();
		currentSelectedLevel = aLevel;
		labelMissionLevel.text = (aLevel.levelInfo.levelIndex + 2).ToString() + "X";

		buttonPlay.interactable = true;
		buttonPlay.gameObject.SetActive(true);
		progressMenu.gameObject.SetActive(false);
		highscore.SetActive(true);
		ShowDefaultCharacter();

		// Zero stickers required means the level is unlocked. The ticker is started only while a
		// cooldown remains, but the text is refreshed immediately either way.
		int stickersRequired = SaveManager.Data.GetStickersRequiredToUnlockInfiniteLevel(currentSelectedLevel.levelInfo.levelIndex);
		infiniteLevelsTicker.StopTicker();

		if (stickersRequired == 0)
		{
			// A missing saved date reaches SecondsRemaining as null here, while
			// CheckInfiniteLevelsStatus substitutes a fixed DateTime string.
			string lastPlayedDate = SaveManager.Data.infiniteLevelsPlayedDates.Get(currentSelectedLevel.levelInfo.UniqueID, null);
			int levelTimeRemaining = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.SecondsRemaining(lastPlayedDate, Constants.Config.minutesToWaitForInfiniteLevel * 60);

			if (levelTimeRemaining > 0)
			{
				infiniteLevelsTicker.StartTicker(1f);
			}

			UpdateInfiniteLevelTime();
			buttonPlay.interactable = true;
		}
		else
		{
			labelMissionDescription.text = Loc.Get("infiniteLevelLocked", stickersRequired);
			buttonPlay.interactable = false;
		}
	}
	
	/// <summary>
	/// Only y changes: it is the pin's negated local y plus the offset, so a pin at 850 with offset
	/// -100 gives -950. x and z keep the scroll view's current values.
	/// </summary>
	Vector3 GetPanelPositionForLevel(PanelLevel aLevel, float positionOffset)
	{
		Vector3 panelPos = panelScrollView.anchoredPosition3D;
		panelPos.y = aLevel.transform.localPosition.y * -1 + positionOffset;
		return panelPos;
	}

	/// <summary>
	/// Returns null for scenes missing from the map.
	/// </summary>
	Texture GetSceneTexture(MissionHandler aLevel)
	{
		if (sceneNamesAndTheirTextures.ContainsKey(aLevel.scene.name))
		{
			return sceneNamesAndTheirTextures[aLevel.scene.name];
		}
		
		return null;
	}

	/// <summary>
	/// Each infinite level gets a pin whose anchor is the child at its levelIndex. Unity defers
	/// Destroy to the end of the frame, so the GetChild calls made before it are unaffected.
	/// </summary>
	void SetupInfiniteLevels(UnityEngine.Events.UnityAction<PanelLevel> aActionOnClick)
	{		
		List<PanelLevel> panelLevels = new List<PanelLevel>();
		for (int i = 0; i < SingletonMonoPrefab<LevelManager>.Instance.infiniteLevels.Length; i++)
		{
			MissionHandler mission = SingletonMonoPrefab<LevelManager>.Instance.infiniteLevels[i];
			PanelLevel aPanelLevel = Instantiate(prefabPanelLevelInfinite, panelScrollView).GetComponent<PanelLevel>();
			Transform levelAnchor = parentForBulletPointsOn3DMapInfinite.GetChild(mission.levelIndex);
			aPanelLevel.SetupInfinite(mission, aActionOnClick, levelAnchor, mainCamera3D);
			panelLevels.Add(aPanelLevel);
			infiniteLevelsGameObjects.Add(aPanelLevel.gameObject);
		}

		Destroy(parentForBulletPointsOn3DMapInfinite.gameObject);
	}

	/// <summary>
	/// A pin under cooldown gets the locked texture and its animation is stopped. Otherwise it is
	/// enabled if no stickers are still required. Pins still needing stickers are left unchanged.
	/// </summary>
	public void CheckInfiniteLevelsStatus()
	{
		foreach (GameObject level in infiniteLevelsGameObjects)
		{
			PanelLevel aLevel = level.GetComponent<PanelLevel>();
			string lastPlayedDate = SaveManager.Data.infiniteLevelsPlayedDates.Get(aLevel.levelInfo.UniqueID, null);
			Debug.Log(lastPlayedDate);

			if (lastPlayedDate == null)
			{
				lastPlayedDate = new DateTime(2000, 1, 1).ToString();
			}
			
			int levelTimeRemaining = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.SecondsRemaining(lastPlayedDate, Constants.Config.minutesToWaitForInfiniteLevel * 60);

			if (levelTimeRemaining > 0)
			{
				aLevel.SetNewMaterial(aLevel.infinitelevelLockedTexture, 0, 2);
				aLevel.animationComponent.enabled = false;
				continue;
			}

			if (SaveManager.Data.GetStickersRequiredToUnlockInfiniteLevel(aLevel.levelInfo.levelIndex) < 1)
			{
				aLevel.SetNewMaterial(aLevel.infinitelevelEnabledTexture, 0, 2);
				aLevel.animationComponent.enabled = true;
			}
		}
	}

	/// <summary>
	/// Only the first TMP label under Play is rewritten here.
	/// </summary>
	public void UpdateInfiniteLevelTime()
	{
		TextMeshProUGUI playButtonText = buttonPlay.GetComponentInChildren<TextMeshProUGUI>();

		string lastPlayedDate = SaveManager.Data.infiniteLevelsPlayedDates.Get(currentSelectedLevel.levelInfo.UniqueID, null);
		int levelTimeRemaining = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.SecondsRemaining(lastPlayedDate, Constants.Config.minutesToWaitForInfiniteLevel * 60);

		if (levelTimeRemaining > 0)
		{
			labelMissionDescription.text = Loc.Get("infiniteLevelLockedRemaining", TimeKeeper.FormatSeconds(levelTimeRemaining));
			// The price uses left-to-right integer arithmetic. With a cost of 10 and 900 seconds
			// left: 10*900=9000, /60=150, /5=30, shown as "30" plus the butterfly symbol.
			playButtonText.text = Constants.Config.costForInfiniteLevelPlay * levelTimeRemaining / 60 / 5 + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(Currency.Butterflies);
			currentSelectedLevel.SetNewMaterial(currentSelectedLevel.infinitelevelLockedTexture, 0, 2);
			currentSelectedLevel.animationComponent.enabled = false;
		}
		else
		{
			labelMissionDescription.text = currentSelectedLevel.levelInfo.Description;
			playButtonText.text = Loc.Get("play");
			currentSelectedLevel.SetNewMaterial(currentSelectedLevel.infinitelevelEnabledTexture, 0, 2);
			 currentSelectedLevel.animationComponent.enabled = true;
		}
	}

	void ShowDefaultCharacter()
	{
		// Hides every character, then shows only the one chosen for this level.
		charSelector.ShowAllChars(false);

		SetCharsAvailableForCurrentMission();
		charSelector.InitializeCharacters(missionCharacters);
		SetFirstAvailableCharacterForMissionAsSelected();
		
		// Needs at least one available character, since missionCharacters is indexed directly.
		missionCharacters[selectedCharacter].SetActive(true);
		missionCharacters[selectedCharacter].GetComponent<Animator>().Play("Happy");
        charSelector.SetDefaultCharacter(selectedCharacter);
		charSelector.SetCharacter(selectedCharacter, -99); // as we are initing the char, pass an invalid value to not animate it
		
		ShowInfoDependingOnCharAvailability();
		if (!(currentSelectedLevel.levelInfo is InfiniteLevel))
		{
			progressMenu.RefreshMissionIcon();
		}
	}
	
	/// <summary>
	/// The progress slider is hidden for infinite levels, and the not-available marker follows the
	/// current pick.
	/// </summary>
	void ShowInfoDependingOnCharAvailability()
	{
		if (currentSelectedLevel.levelInfo is InfiniteLevel)
		{
			sliderProgress.SetActive(false);
		}
		else
		{
			sliderProgress.SetActive(true);
		}
		
		if (IsSelectedCharacterAvailableForMission())
		{
			characterNotAvailable.SetActive(false);
		}
		else
		{
			characterNotAvailable.SetActive(true);
		}
	}
	
	void SetCharsAvailableForCurrentMission()
	{
		// The array is sized from the allowed list, then filled in the selector's order. Each
		// IsCharacterAvailableForMission call rebuilds that list.
		missionCharacters = new GameObject[GetAvailableCharsForMission().Count];
		int currentInsertIndex = 0;
		
		for (int i = 0; i < charSelector.GetAllChars().Length; i++)
		{
			if (IsCharacterAvailableForMission(i))
			{
				missionCharacters[currentInsertIndex] = charSelector.GetAllChars()[i];
				currentInsertIndex++;
			}
		}
	}

	/// <summary>
	/// C# % keeps the dividend's sign, so this adds m back for negatives. For example, mod(-1, 4)
	/// gives -1 + 4 = 3.
	/// </summary>
	int mod(int x, int m) {
		int r = x % m;
		return r < 0 ? r + m : r;
	}
	
	public void NextCharacter(int step, bool isSwipe = false)
	{
		// Ignores input while the selector is still resetting after a tween.
		if (charSelector.resetPostTween)
			return;
			
		missionCharacters[mod(selectedCharacter, missionCharacters.Length)].GetComponent<Animator>().CrossFade("Neutral", 0.03f);
		// step may be negative (swipe left) or greater than one; mod keeps the result
		// inside missionCharacters. An empty missionCharacters makes the modulo divide by zero.
		selectedCharacter = mod(selectedCharacter + step, missionCharacters.Length);
		
		for (int i = 0; i < missionCharacters.Length; i++)
		{
			if (selectedCharacter == i)
			{
				missionCharacters[i].GetComponent<Animator>().CrossFade("Happy", 0.05f);
				// Both saved character fields follow the new pick.
				PersistentData.currentCharacter = missionCharacters[i].GetComponent<CharacterInformation>().character;		
				PersistentData.selectedCharacter = missionCharacters[i].GetComponent<CharacterInformation>().character;		
			}
		}

		charSelector.SetCharacter(selectedCharacter, step);
		
		Anl.LogEventForSelectingCharacter(isSwipe, PersistentData.selectedCharacter.ToString());
		ShowInfoDependingOnCharAvailability();

		// Boss and infinite descriptions do not depend on the character, so only ordinary missions
		// refresh here.
		if (!(currentSelectedLevel.levelInfo is InfiniteLevel) && !(currentSelectedLevel.levelInfo is BossMission))
		{
			progressMenu.RefreshMissionIcon();
			UpdateDescription();
		}
	}
	
	bool IsSelectedCharacterAvailableForMission()
	{
		// Rebuilds the allowed list for the current level on each call.
		return GetAvailableCharsForMission().Contains(missionCharacters[selectedCharacter].GetComponent<CharacterInformation>().character);
	}
	
	bool IsCharacterAvailableForMission(int i)
	{
		return GetAvailableCharsForMission().Contains(charSelector.GetAllChars()[i].GetComponent<CharacterInformation>().character);
	}

	void SetFirstAvailableCharacterForMissionAsSelected()
	{
		for (int i = 0; i < missionCharacters.Length; i++)
		{
			// i is always below Length, so the modulo leaves i unchanged. If no character passes,
			// the last index stays selected.
			selectedCharacter = i % missionCharacters.Length;

			if (IsSelectedCharacterAvailableForMission())
            {
                break;
            }
		}

		PersistentData.currentCharacter = missionCharacters[selectedCharacter].GetComponent<CharacterInformation>().character;
		PersistentData.selectedCharacter = missionCharacters[selectedCharacter].GetComponent<CharacterInformation>().character;
	}

	List<MissionHandler.Characters> GetAvailableCharsForMission()
	{
		List<MissionHandler.Characters> characters = new List<MissionHandler.Characters>();

		// Hero, Civilian and All map to groups of prefabs; any other value stands for exactly one
		// character.
		if (currentSelectedLevel.levelInfo.character == MissionHandler.Characters.Hero)
			characters = GetHeroCharacters();

		if (currentSelectedLevel.levelInfo.character == MissionHandler.Characters.Civilian)
			characters = GetCivilianCharacters();

		if (currentSelectedLevel.levelInfo.character == MissionHandler.Characters.All)
			characters = GetAllCharacters();

		if (currentSelectedLevel.levelInfo.character != MissionHandler.Characters.All && currentSelectedLevel.levelInfo.character != MissionHandler.Characters.Civilian && currentSelectedLevel.levelInfo.character != MissionHandler.Characters.Hero)
			characters.Add(currentSelectedLevel.levelInfo.character);

		return characters;
	}
	
	List<MissionHandler.Characters> GetHeroCharacters()
	{
		List<MissionHandler.Characters> characters = new List<MissionHandler.Characters>();
		// Characters are listed in characterPrefabs order; heroes are those with isHero set, and
		// GetCivilianCharacters takes the rest.
		for (int i = 0; i < characterManager.characterPrefabs.Length; i++)
		{
			CharacterInformation charInfo = characterManager.characterPrefabs[i].GetComponent<CharacterInformation>();
			if (charInfo.isHero)
				characters.Add(charInfo.character);
		}
		return characters;
	}

	List<MissionHandler.Characters> GetCivilianCharacters()
	{	
		List<MissionHandler.Characters> characters = new List<MissionHandler.Characters>();
		for (int i = 0; i < characterManager.characterPrefabs.Length; i++)
		{
			CharacterInformation charInfo = characterManager.characterPrefabs[i].GetComponent<CharacterInformation>();
			if (!charInfo.isHero)
				characters.Add(charInfo.character);
		}
		return characters;
	}

	List<MissionHandler.Characters> GetAllCharacters()
	{	
		List<MissionHandler.Characters> characters = new List<MissionHandler.Characters>();
		// Lists every prefab's character, keeping duplicates if two prefabs share one.
		for (int i = 0; i < characterManager.characterPrefabs.Length; i++)
		{
			CharacterInformation charInfo = characterManager.characterPrefabs[i].GetComponent<CharacterInformation>();
			characters.Add(charInfo.character);
		}
		return characters;
	}




	/// <summary>
	/// Serializable data.
	/// </summary>
	[Serializable]
	public class ScenNameToTexture : EditorDictionary<string, Texture, ScenNameToTexturePair> { }
	/// <summary>
	/// One scene name and texture entry of ScenNameToTexture.
	/// </summary>
	[Serializable]
	public class ScenNameToTexturePair : EditorPair<string, Texture> { }
}
