/*
 * Drives the in-level UI: the tutorial prompts, the revive offer, the pause and fail menus, the
 * win screen with its VIP and subscription branches, and a 3D preview of the selected character.
 * Death flows through ShowDeathMenu, which opens the revive menu and starts timerRevive.
 * OnReviveTimerExpired or a declined revive leads to ShowPauseMenuDeath, which picks either the
 * fail menu or ShowWinMenu. Most decisions read shared static state (PersistentData.CurrentLevel,
 * SaveManager.Data, Constants) plus the serialized GameModel. Character previews are built once in
 * Start, so the menus that show them depend on Start having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class GameView : MonoBehaviour
{
    /// <summary>
    /// Scale factor and timings used by TweenValue to pulse a counter's container while its number
    /// counts up.
    /// </summary>
    public float tweenUpScale = 1.5f;
    public float tweenUpTime = 0.3f;
    public float tweenDelayTime = 1f;
    public float reviveTimerSpeedFast = 3f;

    public TextMeshProUGUI labelWinScore;
    public TextMeshProUGUI labelWinLadybug;
    public GameObject winScoreGO;
    public GameObject winLadybugGO;

    public GameObject parentWinScreen;
    public GameObject buttonResume;
    public GameObject buttonQuit;
    public GameObject buttonReplay;
    public GameObject buttonContinue;
    public GameObject buttonReplayBlue;
    public TextMeshProUGUI labelPauseMenuTitle;
    public TextMeshProUGUI labelPauseDescription;
    public TextMeshProUGUI labelPauseScore;
    public TextMeshProUGUI labelPauseLadybug;
    public GameObject parentMenuHud;

    public Timer timerRevive;
    [SerializeField] private Button buttonWatchAd;
    [SerializeField] private Button buttonRevive;

    public CharacterManager characterManager;
    GameObject[] characters3D;
    [SerializeField] GameObject[] characters3Dprefabs;
    [SerializeField] Transform characters3DHolder;
    [SerializeField] Image characterBackground;
    [SerializeField] Sprite[] characterBackgroundSprites;

    [SerializeField] public Fader fader;
    [SerializeField] private TextMeshProUGUI labelsReviveCost;
    [SerializeField] private TextMeshProUGUI labelTimeToResume;
    [SerializeField] private GameModel model;
    [SerializeField] private GameObject parentConfirmQuitMenu;
    [SerializeField] private GameObject parentFor3DCharacters;
    [SerializeField] private GameObject parentMenuPause;
    [SerializeField] private GameObject parentPanelLvlUnlocked;
    public GameObject parentReviveMenu;
    [SerializeField] private GameObject[] parentsForTutorialInstructions;
    [SerializeField] private ProgressMenu pauseProgress;
    [SerializeField] private PopUpMessager popUpMessager;
    [SerializeField] private ProgressMenu progressMenuHud;
    [SerializeField] private ProgressMenu winScreenProgressMenuHud;
    [SerializeField] private Button replayButton;
    [SerializeField] private Button buttonRV2xLadybugs;
    [SerializeField] private Image sliderReviveTime;
    [SerializeField] private GameObject infiniteLevelMsg;
    [SerializeField] private GameObject normalLevelMsg;
    [SerializeField] public IngameShopPanel shopController;
    [SerializeField] public Transform bigOlShop;
    [SerializeField] public GameObject skipTutorialButton;
    public GameObject[] winElements;

    /// <summary>
    /// Compared against the configured revive-by-ad limit in ShowDeathMenu and reset to zero in
    /// Start.
    /// </summary>
    public int revivesUsedThisSesssion = 0;

    [SerializeField] TextMeshProUGUI defaultCharacterReplayText;
    [SerializeField] TextMeshProUGUI defaultCharacterReplayBlueText;

    [SerializeField] private Button buttonPlayVipMission;
    [SerializeField] private GameObject vipDescriptionLabel;
    [SerializeField] private TextMeshProUGUI vipButtonText;
    [SerializeField] public ChestRewardMenu chestRewardMenu;

    [SerializeField] private GameObject subscriptionPanel;
    [SerializeField] private GameObject winScreenButtonReplay;
    [SerializeField] private GameObject winScreenButtonsHolder;
    [SerializeField] private Button unlockVipButton;
    [SerializeField] private TextMeshProUGUI unlockVipDescription;
    [SerializeField] private GameObject vipButtonDescriptionPanel;
    [SerializeField] private TextMeshProUGUI winScreenlevelCompletedTitle;
    [SerializeField] private GameObject winScreenMapButton;
    [SerializeField] private GameObject winScreenContinueButton;

    public ScoreUpdater scoreUpdater;

    /// <summary>
    /// True only while the HUD is visible and neither the pause menu nor the revive menu is open.
    /// </summary>
    public bool CanPauseFromLostFocus => !parentMenuPause.activeSelf && !parentReviveMenu.activeSelf && parentMenuHud.activeSelf;
    
    /// <summary>
    /// Resets the revive count, activates the level-unlocked panel object and builds the character
    /// previews that the pause and win menus need.
    /// </summary>
    void Start()
    {
        revivesUsedThisSesssion = 0;
        parentPanelLvlUnlocked.SetActive(true);
        LoadCharacters();
    }

    /// <summary>
    /// Replaces the serialized prefab array with characterManager's list, then spawns one preview
    /// per prefab at the same index. A prefab's customCharacterForUI is used when set, otherwise
    /// the prefab itself. The spawned object must carry CharacterInformation, because it is read
    /// straight after spawning and again by the lookup methods.
    /// </summary>
    void LoadCharacters()
    {
        characters3Dprefabs = characterManager.characterPrefabs;
        characters3D = new GameObject[characters3Dprefabs.Length];
        for (int i = 0; i < characters3D.Length; i++)
        {
            GameObject prefabSpawned;
            if (characters3Dprefabs[i].GetComponent<CharacterInformation>().customCharacterForUI != null)
            {
                prefabSpawned = Instantiate(characters3Dprefabs[i].GetComponent<CharacterInformation>().customCharacterForUI);
            }
            else
            {
                prefabSpawned = Instantiate(characters3Dprefabs[i]);
            }
            prefabSpawned.transform.parent = characters3DHolder;
            prefabSpawned.GetComponent<CharacterInformation>().SetCharacterForPauseScreen();
            characters3D[i] = prefabSpawned;
        }
    }

    /// <summary>
    /// Clears the saved skipped flag before showing the skip button.
    /// </summary>
    public void ShowSkipButton()
    {
        SaveManager.Data.isGameplayTutorialSkipped = false;
        skipTutorialButton.SetActive(true);
    }

    /// <summary>
    /// Shows the optional text prompt. Unless the instruction stops time, it also hides the skip
    /// button and schedules the popup to hide after timeToShowMessage. Swipe hints are indexed by
    /// the direction's enum value minus one, so the value 1 selects element 0; Null and Any have no
    /// hint. Videos are shown only on the two collect mission types.
    /// </summary>
    public void ShowTutorialInstruction(TutorialInfo tutorialInfo)
    {
        if (tutorialInfo.showTutorialText)
        {
            popUpMessager.ShowMessage(Loc.Get(tutorialInfo.message));
        }
        bool isCollectMission = PersistentData.CurrentLevel is CollectCataclysms || PersistentData.CurrentLevel is CollectLuckyCharms;

        if (!tutorialInfo.stopTime)
        {
            skipTutorialButton.SetActive(false);
            Timer.CreateAndStartTimer(tutorialInfo.timeToShowMessage, () =>
            {
                popUpMessager.Hide();
            }, true);
        }
        if (tutorialInfo.waitForSwipe != TouchController.SwipeDirection.Null && tutorialInfo.waitForSwipe != TouchController.SwipeDirection.Any)
            parentsForTutorialInstructions[(int)tutorialInfo.waitForSwipe - 1].SetActive(true);
        if (tutorialInfo.showTutorialVideo  && isCollectMission)
        {
            popUpMessager.ShowVideo(tutorialInfo.tutorialVideoToShow);
        }
    }

    /// <summary>
    /// Nearly freezes gameplay, at time scale 0.0001, while the skip button is held;
    /// SkipTutorialButtonUnPushed restores normal speed.
    /// </summary>
    public void SkipTutorialButtonPushed()
    {
        Time.timeScale = 0.0001f;
    }

    public void SkipTutorialButtonUnPushed()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Marks both tutorials as done and stores 5 as the last tutorial instruction. It then
    /// re-enables touch input, restores time and shows the HUD.
    /// </summary>
    public void SkipTutorialApproved()
    {
        SaveManager.Data.isMainMenuTutorialDone = true;
        SaveManager.Data.lastTutorialInstruction = 5;
        SaveManager.Data.isGameplayTutorialSkipped = true;
        model.controller.touchController.enabled = true;
        Time.timeScale = 1f;
        ShowGameHud(true);
        skipTutorialButton.SetActive(false);
    }

    public void DeactivateRV2XLBButton()
    {
        buttonRV2xLadybugs.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts from half the value up to the value, using integer division: 40 counts from 20 to 40,
    /// and 5 counts from 2 to 5.
    /// </summary>
    public void CountUpLadybugs(int newValue)
    {
        TweenValue(winLadybugGO, labelWinLadybug, newValue / 2, newValue);        
    }

    /// <summary>
    /// The popup is hidden even when tutorialInfo is null. The swipe hint uses the same
    /// enum-minus-one index as ShowTutorialInstruction.
    /// </summary>
    public void DeactivateTutorialInstructions(TutorialInfo tutorialInfo)
    {
        popUpMessager.Hide();

        if (tutorialInfo != null)
        {
            if (tutorialInfo.waitForSwipe != TouchController.SwipeDirection.Null && tutorialInfo.waitForSwipe != TouchController.SwipeDirection.Any)
                parentsForTutorialInstructions[(int)tutorialInfo.waitForSwipe - 1].SetActive(false);

            if (tutorialInfo.enableControllerAfter)
                ShowGameHud(true);
        }
    }

    public void FadeIn(float aDuration, bool aLockInput, bool aUnlockInputOnFinish, Action aOnComplete)
    {
        fader.FadeIn(aDuration, aLockInput, aUnlockInputOnFinish, aOnComplete);
    }

    public void LockReplay(bool value)
    {
        replayButton.interactable = !value;
    }

    public void OnReviveTimerExpired()
    {
        parentReviveMenu.SetActive(false);
        ShowPauseMenuDeath();
    }

    public void SetProgressNumbers()
    {
        if (PersistentData.CurrentLevel is InfiniteLevel)
        {
            progressMenuHud.gameObject.SetActive(false);
            pauseProgress.gameObject.SetActive(false);
            infiniteLevelMsg.SetActive(true);
            normalLevelMsg.SetActive(false);
            return;
        }
        
        progressMenuHud.SetupProgressForLevel(PersistentData.CurrentLevel);
        progressMenuHud.UpdateCurrentMissionProgress();
    }

    /// <summary>
    /// A negative value clears the label. Otherwise any running tween on the label is cancelled and
    /// its scale reset to 1, so each new second restarts the grow-to-2x animation over 0.85 s.
    /// </summary>
    public void SetTimeToResume(int seconds)
    {
        if (seconds < 0)
        {
            labelTimeToResume.text = string.Empty;
            return;
        }

        LeanTween.cancel(labelTimeToResume.gameObject);
        labelTimeToResume.text = seconds.ToString();
        labelTimeToResume.transform.localScale = Vector3.one;
        LeanTween.scale(labelTimeToResume.gameObject, 2 * Vector3.one, 0.85f).setEase(LeanTweenType.easeOutCirc);
    }

    public void ShowShop()
    {
        shopController.gameObject.SetActive(true);
        shopController.Activate();
    }

    public void ShowConfirmQuitMenu(bool aValue)
    {
        parentConfirmQuitMenu.SetActive(aValue);
    }

    /// <summary>
    /// When shown, the method records the mission time and configures the revive offer. The
    /// watch-ad button is hidden once the session's ad-revive limit is reached, when no ad is
    /// ready, or after any paid revive.
    /// </summary>
    public void ShowDeathMenu(bool show)
    {
        model.missionTimeSeconds = Time.realtimeSinceStartup - model.missionTimerStart;
        // Analytics reason. It becomes "noMoreRevivesWithAds" whenever the ad button is hidden.
        // That value is then replaced by "noAdsAvailable" when no ad is ready and the limit is not
        // reached. So a hidden button caused only by a paid revive, with an ad ready, logs
        // "noMoreRevivesWithAds".
        string whyNoAdsPresented = "bothOptions";
        if (show)
        {
            bool maxNumberOfRevivesUsedThisSession = revivesUsedThisSesssion >= Constants.Config.numberOfRVsAllowedForRevive;

            bool shouldHideWatchAdButton = maxNumberOfRevivesUsedThisSession ||
                                           !AdsManager.Instance.IsAdReady() ||
                                           model.hardCurrencyRevives > 0;

            if (shouldHideWatchAdButton)
            {
                buttonWatchAd.gameObject.SetActive(false);
                whyNoAdsPresented = "noMoreRevivesWithAds";
            }

            else
            {
                buttonWatchAd.gameObject.SetActive(true);
            }

            // Only Enable if video is loaded.
            buttonWatchAd.interactable = AdsManager.Instance.IsAdReady();
            if (!buttonWatchAd.interactable && !maxNumberOfRevivesUsedThisSession)
            {
                whyNoAdsPresented = "noAdsAvailable";
            }

            // Any exception from the impression log is swallowed, so the revive menu still opens.
            try
            {
                Anl.LogReviveImpression(model, whyNoAdsPresented);

            }
            catch { }


            parentReviveMenu.SetActive(true);
            timerRevive.speed = 1;
            // Revives are free up to the configured free-revive level, except on infinite levels.
            // Otherwise the price grows with each paid revive: with a base of 10, a compound of 5
            // and 2 paid revives, the label shows 20 followed by the butterfly symbol.
            if (PersistentData.CurrentLevel.levelIndex <= Constants.Config.startingLevelsAdsOptions.freeReviveLevel && !(PersistentData.CurrentLevel is InfiniteLevel))
            {
                labelsReviveCost.SetText(Loc.Get(LocTerms.RevivesFree));
            }
            else
            {
                labelsReviveCost.SetText($"{Constants.Config.costToRevive + (model.hardCurrencyRevives * Constants.Config.costToReviveCompound)}{Constants.Instance.GetCurrencySymbol(Currency.Butterflies)}");
            }
            // The timer speed is reset to 1 before starting, so each death begins a countdown at
            // normal speed.
            timerRevive.StartTimer(Constants.Config.secondsGivenToRevive);

            if(PersistentData.CurrentLevel is InfiniteLevel)
            {
                buttonQuit.SetActive(true);
                buttonContinue.SetActive(true);
            }
        }
        else
        {
            // Hiding stops the countdown and closes the pause menu, which also re-enables the main
            // camera.
            parentReviveMenu.SetActive(false);
            timerRevive.StopTimer();
            ShowPauseMenuWithScoreAndProgress(false);
        }
    }

    public void ShowGameHud(bool show)
    {
        parentMenuHud.SetActive(show);
    }

    /// <summary>
    /// Configures the pause variant, with resume visible and replay and continue hidden, then shows
    /// or hides the shared pause panel. When show is false, only the panel is hidden.
    /// </summary>
    public void ShowPauseMenu(bool show)
    {
        if (show)
        {
            buttonQuit.gameObject.SetActive(true);
            // During the tutorial, before any level is unlocked and before its first goal is
            // reached, quit stays hidden unless the level is also an InfiniteLevel.
            if (PersistentData.CurrentLevel is Tutorial && SaveManager.Data.lastUnlockedLevel < 0 && !PersistentData.CurrentLevel.IsGoalComplete(0))
            {
                if(PersistentData.CurrentLevel is InfiniteLevel)
                {
                    buttonQuit.gameObject.SetActive(true);

                }else
                {
                    //hide quit button during tutorial
                    buttonQuit.gameObject.SetActive(false);

                }
            }
            buttonReplay.gameObject.SetActive(false);
            buttonResume.gameObject.SetActive(true);
            buttonContinue.gameObject.SetActive(false);
            ActivateHappyCharacter();
            labelPauseMenuTitle.text = Loc.Get(LocTerms.TitlePause);
            labelPauseDescription.text = PersistentData.CurrentLevel.DescriptionEncore;

        }

        ShowPauseMenuWithScoreAndProgress(show);
    }

    /// <summary>
    /// Shows the happy character and the win screen, mutes character sounds, and requests an
    /// interstitial whose callback restarts the win shimmer.
    /// </summary>
    public void ShowWinMenu()
    {
        ActivateHappyCharacter();
        ShowWinScreen();
        SingletonMono<Controller>.Instance.characterInfo.muteSounds = true;
        AdsManager.Instance.ShowInterstitial("genericLocation", null, () =>
        {
            RestartShimmer();
        });
    }

    /// <summary>
    /// Turns all winElements off now and back on at end of frame. The coroutine then recounts
    /// ladybugs from half their total.
    /// </summary>
    void RestartShimmer()
    {
        foreach(var go in winElements)
        {
            go.SetActive(false);
        }

        StartCoroutine(ReactivateShimmer());
    }

    System.Collections.IEnumerator ReactivateShimmer()
    {
        yield return new WaitForEndOfFrame();
        foreach (var go in winElements)
        {
            go.SetActive(true);
        }
        CountUpLadybugs(model.ScoreUpdater.CollectedLadybugs);
    }

    public void UpdateProgress()
    {
        progressMenuHud.UpdateCurrentMissionProgress();
    }

    /// <summary>
    /// Hides every preview, shows only the current character's, then plays "Happy" at end of frame.
    /// This relies on a preview matching PersistentData.currentCharacter, since GetComponent is
    /// called on the lookup result.
    /// </summary>
    void ActivateHappyCharacter()
    {
        parentFor3DCharacters.SetActive(true);
        foreach (var character in characters3D)
        {
            character.SetActive(false);
        }

        ShowSelectedCharacter();
        StartCoroutine(PlayCharacterAnimNextFrame(GetSelectedCharacterForUI().GetComponent<Animator>(), "Happy"));
    }

    /// <summary>
    /// Returns the first preview whose character matches the current one, or null when none does.
    /// </summary>
    GameObject GetSelectedCharacterForUI()
    {
        for(int i = 0; i < characters3D.Length; i++)
        {
            if(characters3D[i].GetComponent<CharacterInformation>().character == PersistentData.currentCharacter)
            {
                return characters3D[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Activates every matching preview, not just the first; deactivating the others is left to the
    /// caller.
    /// </summary>
    void ShowSelectedCharacter()
    {
        for (int i = 0; i < characters3D.Length; i++)
        {
            if (characters3D[i].GetComponent<CharacterInformation>().character == PersistentData.currentCharacter)
            {
                characters3D[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same sequence as ActivateHappyCharacter, but plays the "Neutral" state.
    /// </summary>
    void ActivateSadCharacter()
    {
        parentFor3DCharacters.SetActive(true);
        foreach (var character in characters3D)
        {
            character.SetActive(false);
        }
        ShowSelectedCharacter();
        StartCoroutine(PlayCharacterAnimNextFrame(GetSelectedCharacterForUI().GetComponent<Animator>(), "Neutral"));
    }

    /// <summary>
    /// Waits until the end of the frame before calling Animator.Play on the freshly activated
    /// preview.
    /// </summary>
    IEnumerator PlayCharacterAnimNextFrame(Animator animator, string anim)
    {
        yield return new WaitForEndOfFrame();
        animator.Play(anim);
    }

    /// <summary>
    /// Decides between fail and win after the revive chance is gone. Because &amp;&amp; binds
    /// tighter than ||, the fail test reads as follows: infinite level, or progress below the first
    /// goal, or a boss mission with fewer than 3 stars, or any VIP mission. Everything else counts
    /// as a win.
    /// </summary>
    public void ShowPauseMenuDeath()
    {
        model.missionTimeSeconds = Time.realtimeSinceStartup - model.missionTimerStart;

        if (PersistentData.CurrentLevel is InfiniteLevel ||
            PersistentData.CurrentLevel.currentProgress < PersistentData.CurrentLevel.goals[0] ||
            PersistentData.CurrentLevel is BossMission && PersistentData.CurrentLevel.StarsAcquired < 3 ||
            PersistentData.CurrentLevel.missionType == MissionType.Vip)
        {
            UserProfileManager.Instance.RegisterScore(model.ScoreUpdater.CurrentScore, false);
            Anl.LogMissionFailedEvent(model,this);
            ActivateSadCharacter();
            buttonQuit.gameObject.SetActive(true);
            // Same tutorial rule as ShowPauseMenu: quit is hidden until the first goal is reached
            // or a level is unlocked.
            if(PersistentData.CurrentLevel is Tutorial && SaveManager.Data.lastUnlockedLevel < 0 && !PersistentData.CurrentLevel.IsGoalComplete(0))
            {
                buttonQuit.SetActive(false);
            }
            buttonReplay.SetActive(!(PersistentData.CurrentLevel is InfiniteLevel));
            buttonResume.SetActive(false);
            // Continue appears only on infinite levels, and only when quit was hidden.
            if (PersistentData.CurrentLevel is InfiniteLevel && !buttonQuit.activeSelf)
            {
                buttonContinue.gameObject.SetActive(true);
            }
            else
            {
                buttonContinue.gameObject.SetActive(false);
            }
            labelPauseMenuTitle.text = Loc.Get(LocTerms.TitleFail);
            labelPauseDescription.text = PersistentData.CurrentLevel.DescriptionEncore;
            ShowPauseMenuWithScoreAndProgress(true);
            // After a free run, both replay buttons carry a caption naming the default character;
            // the caption holders are hidden otherwise.
            bool wasFreeRun = PersistentData.WasFreeRun;
            if (wasFreeRun)
            {
                defaultCharacterReplayText.text = "With " + PersistentData.GetDefaultCharacterAfterFreeRun().ToString();
                defaultCharacterReplayBlueText.text = "With " + PersistentData.GetDefaultCharacterAfterFreeRun().ToString();
            }
            defaultCharacterReplayText.transform.parent.gameObject.SetActive(wasFreeRun);
            defaultCharacterReplayBlueText.transform.parent.gameObject.SetActive(wasFreeRun);
            // No interstitial while a rewarded ad is playing. After the interstitial, banners show
            // only if ShouldShowBanners holds.
            if (!AdsManager.Instance.IsWatchingRewardAd)
                AdsManager.Instance.ShowInterstitial("genericLocation", null, () => { if (ShouldShowBanners) PluginManager.ShowBanners(); });
        }
        else
        {
            // Progress above the second goal adds one to the subscription counter here.
            // ShowWinScreen adds another, so such a run raises the counter by 2.
            if (PersistentData.CurrentLevel.currentProgress > PersistentData.CurrentLevel.goals[1])
                Constants.Instance.levelsPassedForSubscriptionCondition++;
            ShowWinMenu();
        } 
    }

    /// <summary>
    /// Requires banners enabled from the dashboard, ads not permanently disabled, and at least
    /// level 3 unlocked.
    /// </summary>
    bool ShouldShowBanners => PluginManager.AreBannersActivatedFromDashboard &&
                              !Constants.Instance.AdsDisabledForever &&
                              SaveManager.Data.lastUnlockedLevel >= 3;

    /// <summary>
    /// Infinite levels skip the progress bars. Score and ladybug text are copied from the live HUD
    /// labels. The main camera is turned off while the menu is open and back on when it closes.
    /// </summary>
    void ShowPauseMenuWithScoreAndProgress(bool aShow)
    {
        if (aShow)
        {
            if (!(PersistentData.CurrentLevel is InfiniteLevel))
            {
                pauseProgress.SetupProgressForLevel(PersistentData.CurrentLevel);
                pauseProgress.UpdateCurrentMissionProgress();
            }
            
            labelPauseScore.text = model.ScoreUpdater.labelScore.text;
            labelPauseLadybug.text = model.ScoreUpdater.labelLadybugs.text;
        }

        model.cameraController.mainCamera.enabled = !aShow;
        parentMenuPause.SetActive(aShow);
    }

    /// <summary>
    /// Ladybugs count up from 0 here; RestartShimmer later recounts them from half.
    /// </summary>
    void ShowWinScreen()
    {
        buttonRV2xLadybugs.interactable = AdsManager.Instance.IsAdReady();
        TweenValue(winLadybugGO, labelWinLadybug, 0, model.ScoreUpdater.CollectedLadybugs);
        labelWinScore.text = model.ScoreUpdater.labelScore.text;
        Constants.Instance.levelsPassedForSubscriptionCondition++;
        winScreenProgressMenuHud.UpdateCurrentMissionProgress();
        buttonPlayVipMission.gameObject.SetActive(false);

        // A level counts as passed only when progress reaches the third goal. Passed levels show
        // the map button unless they are VIP; unpassed levels show replay.
        bool missionWasPassed = PersistentData.CurrentLevel.currentProgress >= PersistentData.CurrentLevel.goals[2];
        bool wasVIP = PersistentData.CurrentLevel.missionType == MissionType.Vip;
        winScreenButtonReplay.SetActive(!missionWasPassed);
        winScreenMapButton.SetActive(missionWasPassed && !wasVIP);
        // With a VIP mission, SetVipButtons decides whether continue appears; without one,
        // continue is always shown.
        if (PersistentData.CurrentLevel.vipMission != null)
            SetVipButtons();
        else
            winScreenContinueButton.SetActive(true);

        model.cameraController.mainCamera.enabled = false;

        if (wasVIP)
        {
            winScreenlevelCompletedTitle.text = "MISSION COMPLETE!";
            winScreenProgressMenuHud.SetupVipMissionPassed();
        }
        else
        {
            // An unpassed level that has a VIP mission also shows the VIP description.
            if (!missionWasPassed && PersistentData.CurrentLevel.vipMission != null)
            {
                winScreenProgressMenuHud.SetupVipDescription();
                vipDescriptionLabel.SetActive(true);
            }
            winScreenlevelCompletedTitle.text = "LEVEL COMPLETE!";
        }
        EnableWinScreenAndElements(true);
    }

    public void ShowChestReward()
    {
        EnableWinScreenAndElements(false);
        chestRewardMenu.gameObject.SetActive(true);
        chestRewardMenu.OnButtonGetChestReward();
    }

    /// <summary>
    /// The Play VIP button appears only when the level is passed and the player is subscribed or
    /// eligible. Continue is the opposite, visible only when the level is not passed.
    /// </summary>
    public void SetVipButtons()
    {
        bool wasPassed = PersistentData.CurrentLevel.currentProgress >= PersistentData.CurrentLevel.goals[2];
        bool isSubscribed = Constants.Instance.IsSubscribed;
        bool isEligible = Constants.Instance.IsEligibleForSubscription;

        vipButtonDescriptionPanel.SetActive(false);
        buttonPlayVipMission.gameObject.SetActive(wasPassed && (isSubscribed || isEligible));
        buttonPlayVipMission.interactable = true;

        vipButtonText.text = Loc.Get(LocTerms.PlayVip);
        winScreenContinueButton.SetActive(!wasPassed);


        // Only a subscribed player who passed logs "Unlocked"/"Complete". A subscriber who has not
        // passed logs "subscriberNotAvailable". Every non-subscriber logs "NotAvailable", whether
        // eligible or not.
        string event_type = "Impression";
        string event_result;
        if (isSubscribed)
        {
            if (wasPassed)
            {
                event_type = "Unlocked";
                event_result = "Complete";
            }
            else
            {
                event_type = "Impression";
                event_result = "subscriberNotAvailable";
            }
        }
        else
        {
            event_type = "Impression";
            event_result = "NotAvailable";
        }
        Anl.LogVipEvent(event_type, event_result);
    }

    public void ShowSubscribePage()
    {
        subscriptionPanel.SetActive(true);
        EnableWinScreenAndElements(false);
    }

    public void EnableWinScreenAndElements(bool show)
    {
        parentWinScreen.SetActive(show);
        winScreenButtonsHolder.SetActive(show);
    }

    /// <summary>
    /// Pulses the container up to tweenUpScale over tweenUpTime, holds it for tweenDelayTime, then
    /// shrinks it back to 1 over tweenUpTime. With the defaults that is 1.5x for 0.3 s, a 1 s hold,
    /// then 0.3 s back. The label counts from startValue to endValue over 1 s, truncating each
    /// frame's value to an int.
    /// </summary>
    private void TweenValue(GameObject uiItemToEnlarge, TextMeshProUGUI label, int startValue, int endValue)
    {
        LeanTween.scale(uiItemToEnlarge, Vector3.one * tweenUpScale, tweenUpTime).setEase(LeanTweenType.easeOutCirc).
            setOnComplete(() => {
                LeanTween.scale(uiItemToEnlarge, Vector3.one, tweenUpTime).setEase(LeanTweenType.easeOutCirc).setDelay(tweenDelayTime);
            }
        );

        LeanTween.value(gameObject, (float x) =>
        {
            label.text = ((int)x).ToString();
        }
                    , startValue, endValue, 1f).setEase(LeanTweenType.easeOutCirc);
    }

    /// <summary>
    /// Fills the revive bar with the fraction of time left: 5 of 10 seconds gives 0.5. Once the
    /// time reaches zero, the bar keeps its last fill.
    /// </summary>
    private void Update()
    {
        if (timerRevive.TimeRemaining > 0)
        {
            sliderReviveTime.fillAmount = timerRevive.TimeRemaining / Constants.Config.secondsGivenToRevive;
        }
    }
}
