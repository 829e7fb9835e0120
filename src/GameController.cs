/*
 * Runs one level's gameplay session: it forwards gameplay events and button presses to the model
 * and view, and moves the player between play, pause, death, revive, tutorial and quit states.
 * Start additively loads the level scene, and OnEnvironmentLoaded then wires the track and either
 * starts play or waits for the episode panel's play button. Pauses, revives and tutorial freezes
 * all go through TimeManager.CustomTimeScale, and SlowMo ramps it back up afterwards. The flags
 * isGamePaused, isWaitingForGesture and reportedMissionComplete are shared across these paths and
 * decide which branches run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameController : SingletonMono<GameController>
{
    [SerializeField]
    private GameModel model;
    [SerializeField]
    private GameView view;

    private bool isGamePaused = false;
    /// <summary>
    /// True while a tutorial step has frozen play; Update polls for taps only in this state, and
    /// OnButtonResume keeps time near zero instead of resuming fully while it is set.
    /// </summary>
    private bool isWaitingForGesture = false;
    /// <summary>
    /// Ensures the mission-complete analytics event is logged once per play; OnBossDied and
    /// OnProgressChanged both set it, and OnButtonPlay clears it.
    /// </summary>
    private bool reportedMissionComplete;

    private bool isTutorialVideoActive;

    private EnvironmentManager environmentManager;

    /// <summary>
    /// Set by OnButtonQuit when progress to pass is below 1, so that Quit also logs the mission as
    /// abandoned.
    /// </summary>
    private bool isReadyToAbandon;

    /// <summary>
    /// Holds the delayed tutorial coroutine; OnButtonPause's StopAllCoroutines also cancels it,
    /// along with any running SlowMo ramp.
    /// </summary>
    private IEnumerator tutCoroutine;

    public bool IsGamePaused { get { return isGamePaused; } }

    #region Subscriptions

    void OnEnable()
    {
        EventHub.OnVideoTutorialClosed += VideoTutorialEnded;
        EventHub.OnVideoTutorialOpened += VideoTutorialStarted;
    }

    void OnDisable()
    {
        EventHub.OnVideoTutorialClosed -= VideoTutorialEnded;
        EventHub.OnVideoTutorialOpened -= VideoTutorialStarted;
    }

    void Update()
    {
        if (isWaitingForGesture)
        {
            // The && binds tighter than ||, so this fires on a first-touch release or on a left
            // mouse button release.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))
            {
                OnTutorialTap();
            }
        }
    }

    public void OnNarrativeTokenPickup(NarrativeTokenPickup narrativeTokenPickup)
    {
        model.onCollectedNarrativeToken.Invoke();
    }

    public void EnableCameraOscilation()
    {
        model.cameraController.EnableOscilateRotation(1f, 3f, 0f);
    }

    /// <summary>
    /// Stores the boss on the model and hands it the player's transform.
    /// </summary>
    public void OnBossAwaken(BossBehaviour bossBehaviour)
    {
        model.bossBehaviour = bossBehaviour;
        bossBehaviour.playerTransform = model.player.transform;
    }

    public void OnBossDied(BossBehaviour aBoss)
    {
        PersistentData.CurrentLevel.OnBossDied(aBoss);

        if (!reportedMissionComplete)
        {
            reportedMissionComplete = true;
            Anl.LogMissionCompleteEvent(model, view);
        }
    }

    /// <summary>
    /// startBossDemise is a one-shot flag: the demise spawns on the first call after it is set, and
    /// later calls do nothing until it is set again.
    /// </summary>
    public void OnBossManagerCanSpawnBossDemise(BossManager bossManager)
    {
        if (model.startBossDemise)
        {
            bossManager.SpawnBossDemise();
            model.startBossDemise = false;
        }
    }
    #endregion

    #region Buttons
    public void OnButtonConfirmQuit()
    {
        Quit();
    }

    public void OnButtonCollectChestReward()
    {
        view.ShowWinMenu();
    }

    public void OnPurchasedSubscriptionForVipLevel()
    {
        // Uses index 2 of the level's goals array, so the array needs at least three entries;
        // below that goal the win screen is restored with VIP buttons instead of starting the
        // level.
        if (PersistentData.CurrentLevel.currentProgress >= PersistentData.CurrentLevel.goals[2])
        {
            StartVipLevel();
        }
        else
        {
            view.EnableWinScreenAndElements(true);
            view.SetVipButtons();
        }
    }

    private void StartVipLevel()
    {
        model.SetVipLevel();

        // The VIP level is started by reloading the active scene once the loading screen is shown,
        // after the model has been switched to VIP.
        LoadingScreen.Instance.Show(delegate
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });
    }

    public void OnButtonPlayVipLevel()
    {
        if (Constants.Instance.IsSubscribed)
        {
            Anl.LogVipEvent("Click", "Button");
            StartVipLevel();
        }
        else if (Constants.Instance.IsEligibleForSubscription)
        {
            Anl.lastSubscriptionLocation = SubscriptionImpressionLocations.vipMission;
            Anl.LogEventSubscriptionUiInteraction("Impression", Anl.lastSubscriptionLocation.ToString(), "Button");
            view.ShowSubscribePage();
        }
    }

    public void OnButtonNoQuit()
    {
        view.ShowConfirmQuitMenu(false);
    }

    public void SetPauseFlag(bool isPaused)
    {
        isGamePaused = isPaused;
    }

    public void OnButtonRVForDoubleLB()
    {
        if (AdsManager.Instance.IsAdReady())
        {
            // Completing the rewarded ad grants CollectedLadybugs a second time, which doubles the
            // run's ladybugs. For example, 40 collected adds another 40, saves, hides the button,
            // animates the count and logs the reward.
            AdsManager.Instance.ShowRewardedAd("WinScreen",
               // Before Ad
               () =>
               {
               },
               // After Ad
               () =>
               {
                   SaveManager.Data.economy.Add(Currency.Ladybugs, model.ScoreUpdater.CollectedLadybugs);
                   SaveManager.Instance.SaveLocally();

                   view.DeactivateRV2XLBButton();
                   view.CountUpLadybugs(model.ScoreUpdater.CollectedLadybugs);
                   TrackRewardInAnalytics(Currency.Ladybugs, model.ScoreUpdater.CollectedLadybugs);
               },
               () =>
               {
               });
        }
    }

    public void OnButtonQuit()
    {
        isReadyToAbandon = false;

        // Refreshes progress first so that CurrentProgressToPassNormalized, and a possible
        // mission-complete report, are current before the abandon check.
        OnProgressChanged();

        if (PersistentData.CurrentLevel.CurrentProgressToPassNormalized < 1)
        {
            isReadyToAbandon = true;
        }

        if (model.ShouldConfirmQuit)
        {
            view.ShowConfirmQuitMenu(true);
        }
        else
        {
            Quit();
        }
    }

    public void OnButtonReplay()
    {
        // Replay runs from both the after-ad callback and the skip callback, so the level restarts
        // whether or not the interstitial plays.
        AdsManager.Instance.ShowInterstitial("retry",
           // Before Ad
           () =>
           {

           },
           // After Ad
           () =>
           {
               Replay();
           },
           // On Skip
           () =>
           {
               Replay();
           });
    }

    public void OnButtonRevive()
    {
        // Early levels, up to freeReviveLevel, revive for free except in infinite mode. Otherwise
        // the cost grows with each paid revive: cost = costToRevive + hardCurrencyRevives *
        // costToReviveCompound. With a base of 10 and a compound of 5, the third paid revive costs
        // 10 + 2*5 = 20.
        if (PersistentData.CurrentLevel.levelIndex <= Constants.Config.startingLevelsAdsOptions.freeReviveLevel
            && !(PersistentData.CurrentLevel is InfiniteLevel))
        {
            RevivePlayer();
        }
        else if (SaveManager.Data.economy.Get(Currency.Butterflies) >= Constants.Config.costToRevive + model.hardCurrencyRevives * Constants.Config.costToReviveCompound)
        {
            SaveManager.Data.economy.Add(Currency.Butterflies, -(Constants.Config.costToRevive + model.hardCurrencyRevives * Constants.Config.costToReviveCompound));
            RevivePlayer();
            SaveManager.Instance.SaveLocally();

            Anl.LogRevive(model, "hardCurrencyRevive");
            // Incremented after logging, so the log reports the count from before this revive.
            model.hardCurrencyRevives++;
        }
        else
        {
            // freeze timer
            view.timerRevive.speed = 0;
            // Stopping the timer and refilling it means the player gets the full revive window
            // back after leaving the shop, and OnCloseShop restarts the countdown.
            view.timerRevive.TimeRemaining = Constants.Config.secondsGivenToRevive;
            // open shop
            view.ShowShop();
        }
    }

    public void OnCloseShop()
    {
        view.timerRevive.speed = 1;
    }

    public void OnButtonWatchAd()
    {
        if (AdsManager.Instance.IsAdReady())
        {
            // The revive timer is frozen while the ad plays; the third callback sets it running
            // again.
            view.timerRevive.speed = 0;
            AdsManager.Instance.ShowRewardedAd("ReviveScreen",
                // Before Ad
                () =>
                {
                },
                // After Ad
                () =>
                {
                    Anl.LogRevive(model, "rvRevive");
                    model.adWatchRevives++;
                    RevivePlayer();
                    // Counted on the view alongside the model's adWatchRevives.
                    view.revivesUsedThisSesssion++;
                },
                () =>
                {
                    view.timerRevive.speed = 1;
                });
        }
    }
    #endregion

    #region Hooks

    /// <summary>
    /// Both chest types raise the same model event.
    /// </summary>
    public void OnChestPickup(MasterFuChest chest)
    {
        model.onChestPickup.Invoke();
    }

    public void OnChestPickup(Chest chest)
    {
        model.onChestPickup.Invoke();
    }

    public void OnCoinPickup(Coin coin)
    {
        model.OnCoinPickup(coin);
    }

    public void OnCoinPickupWithMagnet(Coin coin)
    {
        model.onCoinPickupWithMagnet.Invoke();
    }

    public void OnCoinPickupWithMultiplier()
    {
        model.onCoinPickupWithMultiplier.Invoke();
    }
    #endregion

    #region Tutorial

    public void OnShowTutorialMessage(TutorialInfo tutorialInfo)
    {
        // On level 0, a skipped gameplay tutorial suppresses every message, including its
        // analytics.
        if (PersistentData.CurrentLevel.levelIndex == 0 && SaveManager.Data.isGameplayTutorialSkipped)
        {
            return;
        }

        // Collect challenges always freeze time for their message, whatever the tutorial info
        // asked for.
        var isCollectChallenge = PersistentData.CurrentLevel is CollectCataclysms ||
                                 PersistentData.CurrentLevel is CollectLuckyCharms;
        if (isCollectChallenge)
        {
            tutorialInfo.stopTime = true;
        }

        if (tutorialInfo.stopTime)
        {
            isWaitingForGesture = true;
            model.StopGameAndListenForSpecificSwipe(tutorialInfo);
        }

        // When the subscription magnet tutorial has yet to be shown, daily power-ups are available
        // and this is not level 0, the instruction appears after a 2-second delay. Time may
        // already be frozen by the stopTime branch above while it waits.
        if (SaveManager.Data.subMagnetsTutorialShown == false
        && SaveManager.Data.subscriptionDailyPowerUpsAvailable
        && PersistentData.CurrentLevel.levelIndex != 0)
        {
            tutCoroutine = StartTutorialInTime(tutorialInfo, 2f);
            StartCoroutine(tutCoroutine);
        }
        else
        {
            view.ShowTutorialInstruction(tutorialInfo);
        }

        Anl.LogTutorialStepStart(tutorialInfo.tutStepName, tutorialInfo.tutStepId);
    }

    /// <summary>
    /// Uses WaitForSeconds, which counts Unity scaled time.
    /// </summary>
    IEnumerator StartTutorialInTime(TutorialInfo tutorialInfo, float secondsToDelay)
    {
        yield return new WaitForSeconds(secondsToDelay);
        view.ShowTutorialInstruction(tutorialInfo);
    }
    #endregion

    public void OnEnvironmentLoaded(EnvironmentManager aEnvironmentManager)
    {
        environmentManager = aEnvironmentManager;
        // The sky box follows the model's player and camera, and the track generator is handed to
        // the model before OnButtonPlay needs it.
        environmentManager.skyBox.player = model.Player;
        environmentManager.skyBox.target = model.MainCamera;
        model.trackGenerator = environmentManager.trackGenerator;

        if (PersistentData.CurrentLevel is Tutorial)
        {
            OnButtonPlay();
        }
        else
        {
            // Non-tutorial levels hold at a zero Unity time scale until the episode panel's play
            // button is pressed.
            Time.timeScale = 0;
            LoadingScreen.Instance.episodePanel.gameObject.SetActive(true);
            LoadingScreen.Instance.episodePanel.ReplaceLoadingWithPlay();
            // Clearing the listeners first means that OnButtonPlay is added only once, even if the
            // environment loads more than once.
            LoadingScreen.Instance.episodePanel.playButton.onClick.RemoveAllListeners();
            LoadingScreen.Instance.episodePanel.playButton.onClick.AddListener(OnButtonPlay);
        }

        view.SetProgressNumbers();
    }

    /// <summary>
    /// Must run after OnEnvironmentLoaded, because it uses model.trackGenerator. It restores the
    /// Unity time scale that was zeroed while waiting, then resets and caches the model before
    /// starting the intro, music and obstacles.
    /// </summary>
    public void OnButtonPlay()
    {
        Time.timeScale = 1;

        model.trackGenerator.CacheReferences();
        model.ResetGame(false);
        model.CacheReferences();

        LoadingScreen.Instance.Hide();
        model.StartIntro();
        model.PlayGameMusic();
        model.BeginObstacleCreation();

        reportedMissionComplete = false;
    }

    public void OnFinishedCurrentGoal()
    {
        PersistentData.CurrentLevel.OnFinishedCurrentGoal();
    }

    public void OnHitSideStumble()
    {
        model.onHitSideStumble.Invoke();
    }

    public void OnPlayerDied()
    {
        model.SetupDeath();
        model.OnPlayerDead();

        // remove the game hud
        view.ShowGameHud(false);
    }

    public void OnPlayerFinishedDying()
    {
        view.LockReplay(false);

        // While revives remain for this level the death menu is shown; after the limit, the
        // pause-style death menu is shown instead.
        if (model.totalRevivesThisLevel < Constants.Config.numberOfTotalRevivesPerLevel)
        {
            view.ShowDeathMenu(true);
        }
        else
        {
            view.ShowPauseMenuDeath();
        }

        // remove the game hud
        view.ShowGameHud(false);

        model.PlayDeathMusic();
    }

    public void OnPlayerFinishedEscapeSequence()
    {
        if (PersistentData.CurrentLevel.ShouldShowGameHUDAtBeginning)
        {
            view.ShowGameHud(true);
        }
        else
        {
            // When the HUD is held back, level 0 offers a skip button, and touch input stays off
            // on every such level.
            if (PersistentData.CurrentLevel.levelIndex == 0)
            {
                view.ShowSkipButton();
            }
            model.controller.touchController.enabled = false;
        }
    }

    public void OnPressHoldOutsideRevive()
    {
        // Holding outside the revive panel speeds up the countdown, and OnReleaseOutsideRevive
        // sets it back to normal.
        view.timerRevive.speed = view.reviveTimerSpeedFast;
    }

    public void OnProgressChanged()
    {
        view.UpdateProgress();

        // Infinite levels skip saving stars and reporting completion. Saved stars only rise, so a
        // worse run never lowers the stored count.
        if (!(PersistentData.CurrentLevel is InfiniteLevel))
        {
            var previousStars = SaveManager.Data.GetStarsForLevel(PersistentData.CurrentLevel);
            if (model.StarsAcquired > previousStars)
            {
                SaveManager.Data.SetStarsForLevel(model.StarsAcquired, PersistentData.CurrentLevel);
            }

            // Boss missions count as complete at a normalized progress of 3 and other missions at
            // 1, so a boss mission at 1.5 is still not reported.
            float numberToReach = 1f;
            if (PersistentData.CurrentLevel is BossMission)
            {
                numberToReach = 3;
            }

            if (PersistentData.CurrentLevel.CurrentProgressToPassNormalized >= numberToReach && !reportedMissionComplete)
            {
                reportedMissionComplete = true;
                Anl.LogMissionCompleteEvent(model, view);
            }
        }
    }

    public void RefreshUi()
    {
        view.UpdateProgress();
    }

    public void OnReleaseOutsideRevive()
    {
        view.timerRevive.speed = 1;
    }

    public void OnShieldPickup(Shield shield)
    {
        model.onShieldPickup.Invoke();
    }

    public void OnSpawnedBubble(GameObject aBubble)
    {
        model.PlaceBubbleUnderCurrentTrack(aBubble);
    }

    public void OnSurvivedCrash()
    {
        model.onObstacleBreakWithShield.Invoke();
        // After a shield absorbs a crash, obstacles within the revive clearance distance are
        // removed when the model asks for it.
        if (model.ShouldDestroyObstacles)
        {
            model.DestroyObstaclesAroundPlayer(model.distanceToDeactivateObstaclesForRevive);
        }
    }

    public void OnMustShowTutorialInstruction(string aMessage, bool aWaitForSwipe, TouchController.SwipeDirection aDirectionToWaitFor)
    {

    }

    public void OnTutorialTap()
    {
        // A tap ends the step when it expects no swipe and no obstacle tap, or when it accepts any
        // swipe. Taps are ignored while paused. Each branch clears the gesture wait, logs the step
        // end, hides the instruction and restarts time.
        if (model.controller.tutorialInfo != null &&
            model.controller.tutorialInfo.waitForSwipe == TouchController.SwipeDirection.Null &&
            !model.controller.tutorialInfo.waitForObstacleTap && !isGamePaused)
        {
            isWaitingForGesture = false;
            Anl.LogTutorialStepEnd(model.controller.tutorialInfo.tutStepName, model.controller.tutorialInfo.tutStepId);
            view.DeactivateTutorialInstructions(model.controller.tutorialInfo);
            model.RestartTime(model.controller.tutorialInfo);
        }

        if (model.controller.tutorialInfo != null &&
            model.controller.tutorialInfo.waitForSwipe == TouchController.SwipeDirection.Any && !isGamePaused)
        {
            isWaitingForGesture = false;
            Anl.LogTutorialStepEnd(model.controller.tutorialInfo.tutStepName, model.controller.tutorialInfo.tutStepId);
            view.DeactivateTutorialInstructions(model.controller.tutorialInfo);
            model.RestartTime(model.controller.tutorialInfo);
        }
    }

    public void OnTutorialObstacleTap()
    {
        // Only steps that expect an obstacle tap and no swipe end here, and the pause state is not
        // checked.
        if (model.controller.tutorialInfo != null &&
            model.controller.tutorialInfo.waitForSwipe == TouchController.SwipeDirection.Null &&
            model.controller.tutorialInfo.waitForObstacleTap)
        {
            isWaitingForGesture = false;
            Anl.LogTutorialStepEnd(model.controller.tutorialInfo.tutStepName, model.controller.tutorialInfo.tutStepId);
            view.DeactivateTutorialInstructions(model.controller.tutorialInfo);
            model.RestartTime(model.controller.tutorialInfo);
        }
    }

    public void DeactivateAnyDirectionTutorial()
    {
        // Ends an any-direction step through a path other than a tap, with the same steps as
        // OnTutorialTap.
        if (model.controller.tutorialInfo != null &&
            model.controller.tutorialInfo.waitForSwipe == TouchController.SwipeDirection.Any)
        {
            isWaitingForGesture = false;
            Anl.LogTutorialStepEnd(model.controller.tutorialInfo.tutStepName, model.controller.tutorialInfo.tutStepId);
            view.DeactivateTutorialInstructions(model.controller.tutorialInfo);
            model.RestartTime(model.controller.tutorialInfo);
        }
    }

    /// <summary>
    /// Restarts time before hiding the instruction, the reverse of the tap handlers' order.
    /// </summary>
    public void OnTutorialSwipeHappened(TutorialInfo tutorialInfo)
    {
        isWaitingForGesture = false;
        Anl.LogTutorialStepEnd(tutorialInfo.tutStepName, tutorialInfo.tutStepId);
        model.RestartTime(tutorialInfo);
        view.DeactivateTutorialInstructions(tutorialInfo);
    }

    /// <summary>
    /// Boss obstacle taps count as tutorial input only while a step is waiting for a gesture.
    /// </summary>
    public void BossObstacleTapped()
    {
        if (isWaitingForGesture)
        {
            OnTutorialObstacleTap();
        }
    }

    protected override void OnCreation()
    {
    }

    void GoToMainMenu()
    {
        LoadingScreen.Instance.DeactivateEpisodePanel();
        Anl.LogEventForLoadingScreen("map");

        LoadingScreen.Instance.Show(() =>
        {
            // Loads scene build index 2 once the loading screen is shown, and resets the custom
            // time scale, since a pause may have left it at 0.
            SceneManager.LoadScene(2);
            TimeManager.CustomTimeScale = 1;
        });
    }

    private void OnApplicationFocus(bool aHasFocus)
    {
        SetPauseFromFocusLoss(!aHasFocus);
    }

    private void SetPauseFromFocusLoss(bool aShouldPause)
    {
        // A focus loss pauses only when both the view and the model allow it and no video tutorial
        // is playing.
        if (aShouldPause && view.CanPauseFromLostFocus && model.CanPauseFromLostFocus && !isTutorialVideoActive)
        {
            OnButtonPause();
        }

        // The revive timer follows focus only when the revive menu is open and neither shop nor a
        // rewarded ad is active, because those paths set the timer speed themselves.
        if (view.parentReviveMenu.activeSelf && !view.shopController.gameObject.activeSelf
            && !view.bigOlShop.gameObject.activeSelf && !AdsManager.Instance.IsWatchingRewardAd)
        {
            view.timerRevive.speed = aShouldPause ? 0 : 1;
        }
    }

    public void OnButtonPause()
    {
        // Ignoring repeat pauses keeps the music, HUD and camera changes from being applied twice.
        if (isGamePaused)
        {
            return;
        }

        StopAllCoroutines();

        isGamePaused = true;
        model.PlayPauseMenuMusic();
        model.SetPlayerPaused(true);
        view.ShowGameHud(false);
        view.ShowPauseMenu(true);
        // Turns the main camera off and sets custom time to 0 while the pause menu is shown;
        // OnButtonResume turns the camera back on.
        model.cameraController.mainCamera.enabled = false;
        TimeManager.CustomTimeScale = 0f;
    }

    public void OnButtonResume()
    {
        view.ShowPauseMenu(false);
        model.cameraController.mainCamera.enabled = true;
        view.SetTimeToResume(3);

        // A three-second countdown runs before play resumes.
        Timer.CreateAndStartTimer(3f,
            () =>
            {
                isGamePaused = false;
                // If a tutorial step is still waiting, time stays near zero so the freeze holds;
                // otherwise full speed is restored and then eased in with SlowMo.
                if (isWaitingForGesture)
                {
                    TimeManager.CustomTimeScale = 0.0000001f;
                }
                else
                {
                    TimeManager.CustomTimeScale = 1f;
                }
                view.ShowGameHud(true);
                view.SetTimeToResume(-1);

                model.SetPlayerPaused(false);
                model.PlayGameMusic();

                if (!isWaitingForGesture)
                    StartCoroutine(SlowMo(1f));
            },
            secondsLapsed =>
            {
                // Each tick of the timer passes its seconds value to the view's countdown display.
                view.SetTimeToResume(secondsLapsed);
            }, true);
    }

    private void OnApplicationPause(bool aPauseStatus)
    {
        SetPauseFromFocusLoss(aPauseStatus);
    }

    void Quit()
    {
        // VIP levels are ended on the model before the score is registered.
        if (PersistentData.CurrentLevel.missionType == MissionType.Vip)
            model.EndVipLevel();

        if (isReadyToAbandon)
        {
            // The score is registered in both branches; abandoning also logs the abandonment
            // event.
            PersistentSelfGeneratingSingleton<UserProfileManager>.Instance.RegisterScore(model.ScoreUpdater.CurrentScore, false);
            Anl.LogMissionAbandonedEvent(model, view);
        }
        else
        {
            PersistentSelfGeneratingSingleton<UserProfileManager>.Instance.RegisterScore(model.ScoreUpdater.CurrentScore, false);
        }

        if (PersistentData.WasFreeRun)
        {
            PersistentData.WasFreeRun = false;
        }

        // The main menu loads from both the after-ad callback and the skip callback.
        AdsManager.Instance.ShowInterstitial("postLevel",
           // Before Ad
           () =>
           {

           },
           // After Ad
           () =>
           {
               GoToMainMenu();
           },
            // On Skip
           () =>
           {
               GoToMainMenu();
           });
    }

    private void Replay()
    {
        Anl.LogEventForLoadingScreen("loadLevelReplay");

        // After a free run, both the selected and the current character return to the default, and
        // the free-run flag is cleared before the reload.
        if (PersistentData.WasFreeRun)
        {
            MissionHandler.Characters defaultCharacter = PersistentData.GetDefaultCharacterAfterFreeRun();
            PersistentData.selectedCharacter = defaultCharacter;
            PersistentData.currentCharacter = defaultCharacter;
            PersistentData.WasFreeRun = false;
        }

        LoadingScreen.Instance.Show(() =>
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });
    }

    private void RevivePlayer()
    {
        // After the model revives, nearby obstacles are cleared directly when the model asks for
        // it.
        model.Revive();
        // bypass TrackGenerator when destroying obstacles after an outside revive
        if (model.ShouldDestroyObstacles)
        {
            model.DestroyObstaclesAroundPlayer(model.distanceToDeactivateObstaclesForRevive);
        }

        // Play is held at a near-zero custom time scale with touch input off during the
        // three-second countdown. When it ends, SlowMo eases time back and touch input returns.
        TimeManager.CustomTimeScale = 0.0000001f;
        model.PlayGameMusic();

        // lock the replay button for three seconds
        view.LockReplay(true);

        view.ShowDeathMenu(false);
        view.ShowGameHud(false);
        view.SetTimeToResume(3);
        model.controller.touchController.enabled = false;

        Timer.CreateAndStartTimer(3f,
            () =>
            {
                isGamePaused = false;
                view.ShowGameHud(true);
                view.SetTimeToResume(-1);

                model.SetPlayerPaused(false);
                model.PlayGameMusic();

                StartCoroutine(SlowMo(1f));
                model.controller.touchController.enabled = true;
            },
            secondsLapsed =>
            {
                view.SetTimeToResume(secondsLapsed);
            }, true);
    }

    public IEnumerator SlowMo(float duration = 1f)
    {
        // Starts at 0.0001 and adds 0.05 every 0.05 seconds of real time, so it takes about twenty
        // steps, or about one real second, to reach 1. Realtime waits keep the ramp moving even
        // though the custom scale is near zero. The last line sets the scale exactly to 1.
        TimeManager.CustomTimeScale = 0.0001f;
        while (TimeManager.CustomTimeScale < 1f)
        {
            TimeManager.CustomTimeScale = TimeManager.CustomTimeScale + 0.05f;
            yield return new WaitForSecondsRealtime(0.05f);
        }
        TimeManager.CustomTimeScale = 1f;
    }

    private void VideoTutorialStarted()
    {
        // While a video tutorial plays, focus loss does not open the pause menu.
        isTutorialVideoActive = true;
        view.ShowGameHud(false);
    }

    private void VideoTutorialEnded()
    {
        isTutorialVideoActive = false;
        view.ShowGameHud(true);
        // When the video closes, play eases back in through SlowMo instead of resuming at full
        // speed.
        StartCoroutine(SlowMo(1f));
    }

    void Start()
    {
        // The level scene loads additively on top of this one, and the level gets the model and
        // view before hooking its events, so those handlers can use them.
        SceneManager.LoadScene(PersistentData.CurrentLevel.scene.name, LoadSceneMode.Additive);
        PersistentData.CurrentLevel.SetModelAndView(model, view);
        PersistentData.CurrentLevel.HookUpToRelevantEvents();
    }

    public void OnBossTakenHit()
    {
        model.onBossTakenDamage.Invoke();
    }

    #region tracking

    /// <summary>
    /// Builds the nested payload rewardStats{rewardName, rewardProducts{virtualCurrencies:
    /// [{virtualCurrency: {amount, name, type}}]}}.
    /// </summary>
    void TrackRewardInAnalytics(Currency currencyReward, int reward)
    {
        var rewardStats = new Dictionary<string, object>();

        Dictionary<string, Dictionary<string, object>[]> rewardProducts = new Dictionary<string, Dictionary<string, object>[]>();

        var rewardedVirtualCurrencies = new System.Collections.Generic.List<Dictionary<string, object>>();

        // Butterflies are tagged PREMIUM and every other currency GRIND, so a ladybug reward of 40
        // is sent as amount 40, name Ladybugs, type GRIND.
        var itemTypeString = (currencyReward == Currency.Butterflies) ? "PREMIUM" : "GRIND";

        var rewardInfo = new Dictionary<string, object>();

        var virtualCurrency = new Dictionary<string, object>();
        virtualCurrency.Add("virtualCurrencyAmount", reward);
        virtualCurrency.Add("virtualCurrencyName", currencyReward.ToString());
        virtualCurrency.Add("virtualCurrencyType", itemTypeString);

        rewardInfo.Add("virtualCurrency", virtualCurrency);

        rewardedVirtualCurrencies.Add(rewardInfo);

        rewardProducts.Add("virtualCurrencies", rewardedVirtualCurrencies.ToArray());

        rewardStats.Add("rewardName", "doubleLadybugWinscreen");
        rewardStats.Add("rewardProducts", rewardProducts);

        Anl.LogRewardCollected("winScreen", rewardStats, true);
    }
    #endregion
}
