// Jobs 51-58 (issue 11): what ends or marks a run.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using TabTale.Plugins.PSDK;
using UnityEngine.UI;
using Xunit;

public class RunEndTests
{
    /// <summary>Runs frames until the condition holds (at most a minute of game time).</summary>
    internal static void Until(Func<bool> done)
    {
        // 600 steps of 6 frames is 3600 frames, a minute at 60 frames per second.
        for (int i = 0; i < 600 && !done(); i++) Play.Do("frames 6");
        Assert.True(done());
    }

    /// <summary>A player's hand, until done: jumps barriers, slides under bars and steps around blocks ahead in the
    /// runner's lane (keys), and takes a free revive.</summary>
    internal static void Drive(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Controller c = Controller.Instance;
            // Between scenes there is no controller. The && calls the click only when a revive
            // button is found.
            if (c == null || GameObject.Find("ButtonRevive") != null && Program.Click("ButtonRevive")) { Play.Do("frames 2"); continue; }
            // During the tutorial, only the swipe it asks for is pressed.
            string key = c.tutorialInfo == null ? null : c.tutorialInfo.waitForSwipe + "Arrow";
            // A gift chest or a token ahead comes first: its lane is kept (a crash there is revived).
            int toChest = 9;
            foreach (PickUpAble chest in UnityEngine.Object.FindObjectsOfType<PickUpAble>())
                if ((chest is MasterFuChest || chest is NarrativeTokenPickup) && chest.theTrigger.enabled && chest.transform.position.z > c.transform.position.z
                    && chest.transform.position.z < c.transform.position.z + 80) toChest = Mathf.RoundToInt(chest.transform.position.x / 13f) + 1 - c.trackIndex;
            if (key == null && toChest != 9 && toChest != 0) key = toChest < 0 ? "LeftArrow" : "RightArrow";
            // Obstacles are looked at only when no key has been chosen yet.
            foreach (BoxCollider b in key != null ? new BoxCollider[0] : UnityEngine.Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 p = b.transform.position;
                float ahead = p.z - c.transform.position.z;
                // Only obstacles 8 to 40 units ahead and within 6 of the runner's lane centre,
                // (lane - 1) * 13, count.
                if (!b.enabled || !b.gameObject.activeInHierarchy || !b.CompareTag("obstacle") || ahead < 8 || ahead > 40
                    || Mathf.Abs(p.x - (c.trackIndex - 1) * 13f) > 6) continue;
                // Barrier is checked before Bar because it also starts with Bar. Each key waits
                // until the obstacle is close enough.
                if (b.name.StartsWith("Barrier")) key = ahead < 30 ? "UpArrow" : null;
                else if (b.name.StartsWith("Bar")) key = ahead < 20 ? "DownArrow" : null;
                else key = toChest == 0 ? null : c.trackIndex == 0 ? "RightArrow" : c.trackIndex == 2 ? "LeftArrow" : Blocked(p.z, 0) ? "RightArrow" : "LeftArrow";
                break;
            }
            if (key == null)
                foreach (PickUpAble coin in UnityEngine.Object.FindObjectsOfType<PickUpAble>())
                {
                    Vector3 p = coin.transform.position;
                    float ahead = p.z - c.transform.position.z;
                    // Steps one lane toward a coin 15 to 50 ahead, but not into a lane blocked 20
                    // ahead.
                    int lane = Mathf.RoundToInt(p.x / 13f) + 1, step = Math.Sign(lane - c.trackIndex);
                    if (ahead < 15 || ahead > 50 || step == 0 || Blocked(c.transform.position.z + 20, c.trackIndex + step)) continue;
                    key = step < 0 ? "LeftArrow" : "RightArrow";
                    break;
                }
            Play.Do(key == null ? "frames 2" : "key " + key);
        }
        // On failure the message carries the run's state.
        Assert.True(done(), "progress " + PersistentData.CurrentLevel.currentProgress + " at " + Time.time + " revives " + Model.totalRevivesThisLevel + " " + Program.Show("Canvas"));
    }

    static bool Blocked(float z, int lane)
    {
        foreach (BoxCollider b in UnityEngine.Object.FindObjectsOfType<BoxCollider>())
            if (b.enabled && b.CompareTag("obstacle") && Mathf.Abs(b.transform.position.z - z) < 30 && Mathf.Abs(b.transform.position.x - (lane - 1) * 13f) < 6) return true;
        return false;
    }

    static GameModel Model { get { return UnityEngine.Object.FindObjectOfType<GameModel>(); } }
    static bool Active(string name) { return GameObject.Find(name) != null; }
    static string Label(string name) { return GameObject.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text; }
    static bool Logged(string name) { return PSDKMgr.Instance.analytics.events.Exists(e => e.name == name); }
    static bool ObstacleNear(float range)
    {
        foreach (BoxCollider b in UnityEngine.Object.FindObjectsOfType<BoxCollider>())
            if (b.enabled && b.CompareTag("obstacle") && Mathf.Abs(b.transform.position.z - Controller.Instance.transform.position.z) < range) return true;
        return false;
    }

    [Fact] // job 51
    public void AGiftChestPickedUpInARunIsSavedAndSlidesInOncePerWait()
    {
        Play.ToLevel(2);
        Assert.True(SaveManager.Data.GetChestStatus());
        Drive(() => SaveManager.Data.chestData.availableChests.Count == 1);
        Play.Do("wait 1");
        Assert.Equal(ChestType.Normal, SaveManager.Data.chestData.availableChests[0].GetChestType());
        Assert.Equal(1, SaveManager.Data.dailyChestCounter);
        // Zero means the chest has finished sliding in.
        Assert.Equal(0f, GameObject.Find("ChestCollection/Chests").transform.localPosition.x);
        Assert.Equal("ChestNormal", GameObject.Find("ChestSlot1/Chest").GetComponent<Image>().sprite.name);
        Assert.False(Active("ChestSlot1/Empty") || Active("ChestSlot2/Chest"));
        Assert.False(SaveManager.Data.GetChestStatus());
    }

    [Fact] // job 54
    public void NarrativeTokensTransformTheCivilianIntoTheHeroAtTheFirstGoal()
    {
        Play.ToLevel(6, l => PersistentData.currentCharacter = PersistentData.selectedCharacter = MissionHandler.Characters.Marinette);
        SaveManager.Data.economy.Add(Currency.Butterflies, 1000); // for the revives on the way
        Assert.IsType<NarrativeTokenMission>(PersistentData.CurrentLevel);
        Drive(() => PersistentData.CurrentLevel.currentProgress >= 5);
        Assert.True(Model.player.characterTransformationParticles.activeSelf);
        Assert.NotNull(GameObject.Find("Marinette_playerTransform")); // the hero's transformation sound
        Play.Do("wait 2");
        Assert.Equal(MissionHandler.Characters.Ladybug, Controller.Instance.currentCharacter);
        Assert.True(Controller.Instance.IsSuperHero);
        MainObjRecycler recycler = MainObjRecycler.Instance;
        // The recycler's prefab list is private, so it is read by reflection.
        Assert.Contains(recycler.yoyo, (System.Collections.Generic.List<GameObject>)typeof(MainObjRecycler)
            .GetField("prefabList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(recycler));
    }

    [Fact] // job 55
    public void TheTutorialStopsTimeUntilTheAskedSwipeAndCanBeSkipped()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Until(() => Controller.Instance != null && Controller.Instance.tutorialInfo != null);
        Play.Do("wait 1");
        float z = Controller.Instance.transform.position.z;
        Play.Do("key RightArrow", "wait 1");
        // A wrong swipe is ignored while time stands still.
        Assert.True(TimeManager.CustomTimeScale < 0.001f);
        Assert.Equal(z, Controller.Instance.transform.position.z, 0);
        Assert.Equal(1, Controller.Instance.trackIndex);
        Assert.Equal("Swipe left!", Label("LabelMessage"));
        Assert.True(Active("TutorialSwipeLeft"));
        Assert.True(Logged("tutorialStepStarted"));

        Play.Do("key LeftArrow", "wait 0.5");
        Assert.Equal(1f, TimeManager.CustomTimeScale);
        Assert.Equal(0, Controller.Instance.trackIndex);
        Assert.True(Controller.Instance.transform.position.z > z);
        Assert.False(Active("TutorialSwipeLeft"));
        Assert.True(Logged("tutorialStepCompleted"));

        Play.Do("click ButtonSkipTutorial");
        // Asking to skip pauses the game until confirmed.
        Assert.Equal(0.0001f, Time.timeScale);
        Play.Do("click ButtonConfirmSkipTutorial", "wait 6");
        Assert.True(SaveManager.Data.isGameplayTutorialSkipped && SaveManager.Data.isMainMenuTutorialDone);
        Assert.Equal(5, SaveManager.Data.lastTutorialInstruction);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, TimeManager.CustomTimeScale);
        Assert.False(Active("ButtonSkipTutorial") || Active("TutorialSwipeRight"));
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>A block just ahead in the lane beside the runner's: steering now hits its side.</summary>
    static BoxCollider SideBlock()
    {
        foreach (BoxCollider b in UnityEngine.Object.FindObjectsOfType<BoxCollider>())
        {
            Vector3 p = b.transform.position, me = Controller.Instance.transform.position;
            // The block must be one lane over (13 apart, within 1) and 1 to 5 ahead, with the
            // runner's own lane clear 10 ahead, so only the side hit counts.
            if (b.enabled && b.name.StartsWith("Block") && Mathf.Abs(Mathf.Abs(p.x - me.x) - 13f) < 1f && p.z - me.z > 1f && p.z - me.z < 5f
                && !Blocked(me.z + 10f, Controller.Instance.trackIndex)) return b;
        }
        return null;
    }

    [Fact] // job 52
    public void SteeringIntoASideBlockStumblesBackAndAHeadOnHitEndsTheRun()
    {
        Play.ToLevel(7);
        SaveManager.Data.economy.Add(Currency.Butterflies, 1000); // for the revives on the way
        Assert.IsType<HitObstaclesLeftAndRight>(PersistentData.CurrentLevel);
        Drive(() => Controller.Instance != null && Controller.Instance.IsPlayerAlive() && SideBlock() != null);
        int lane = Controller.Instance.trackIndex, hits = PersistentData.CurrentLevel.currentProgress;
        Play.Do("key " + (SideBlock().transform.position.x < Controller.Instance.transform.position.x ? "LeftArrow" : "RightArrow"), "frames 20");
        Assert.Equal(lane, Controller.Instance.trackIndex);
        Assert.True(Controller.Instance.IsPlayerAlive());
        Assert.Equal(hits + 1, PersistentData.CurrentLevel.currentProgress);

        Until(() => Active("ReviveMenu"));
        Assert.NotEmpty(Controller.Instance.lastObstacleHit);
        Assert.True(Logged("missionObstacles"));
    }

    [Fact] // job 53
    public void TheTutorialRunsGoalsGiveStarsAndTheUnlockBanner()
    {
        Play.Boot();
        SplashTests.ToSplash();
        MissionHandler level = LevelManager.Instance.episodes[0].levels[0];
        Drive(() => level.currentProgress >= 10);
        Play.Do("wait 0.5");
        Assert.Equal(1, SaveManager.Data.GetStarsForLevel(level));
        Assert.Equal(0, SaveManager.Data.lastUnlockedLevel);
        Assert.True(SaveManager.Data.newLevelUnlocked);
        Assert.True(Logged("levelUp"));
        Assert.Equal("Level 1 done: new level unlocked!", Label("LabelNewLevel"));
        Assert.Equal(100f, GameObject.Find("Banner").GetComponent<RectTransform>().anchoredPosition.y);
        Assert.True(!Active("HUD") && UnityEngine.Object.FindObjectOfType<GameView>().parentMenuHud.transform.Find("ProgressHud/Star1/StarComplete").gameObject.activeSelf);
        Drive(() => level.currentProgress >= 20);
        Assert.Equal(2, SaveManager.Data.GetStarsForLevel(level));
    }

    [Fact] // jobs 53, 61
    public void ADoubledPickupThatStepsOverAGoalStillGivesItsStar()
    {
        // Subscribed on the map, for the magnet charge that brings a multiplier.
        MissionHandler level = Play.ToLevel(1, l => { PsdkBilling.SetPaidForTests(true); Constants.Instance.BuySubscription(null); });
        Play.Do("wait 10");
        // The ladybugs through the handler that a coin's pickup calls: an odd count, then doubled past the first goal.
        Coin coin = UnityEngine.Object.FindObjectOfType<Coin>();
        // Makes the count odd before the magnet, so doubled steps stay odd and step over an even
        // goal: 49 plus 2 gives 51 against 50.
        if (level.currentProgress % 2 == 0) GameController.Instance.OnCoinPickup(coin);
        Play.Do("click ButtonUseSubMagnet", "frames 2");
        while (level.currentProgress < level.goals[0]) GameController.Instance.OnCoinPickup(coin);
        Assert.Equal(level.goals[0] + 1, level.currentProgress);
        Assert.Equal(1, SaveManager.Data.GetStarsForLevel(level));
    }

    [Fact] // job 57
    public void TheThirdGoalWinsAndAnAdDoublesTheRunsLadybugs()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Drive(() => Active("WinScreen"));
        Play.Do("wait 2");
        int bugs = Model.ScoreUpdater.CollectedLadybugs, saved = SaveManager.Data.economy.Get(Currency.Ladybugs);
        Assert.Equal("LEVEL COMPLETE!", Label("LabelLevelComplete"));
        Assert.Equal(bugs.ToString(), Label("LabelWinLadybugs"));
        Assert.True(Active("ButtonMap"));
        Assert.True(Logged("missionCompleted"));
        Play.Do("click ButtonDoubleReward", "wait 2");
        Assert.Equal(saved + bugs, SaveManager.Data.economy.Get(Currency.Ladybugs));
        Assert.False(Active("ButtonDoubleReward"));
        Assert.Equal((2 * bugs).ToString(), Label("LabelWinLadybugs"));
    }

    [Fact] // job 57
    public void ADeclinedReviveEndsInTheFailScreenWithTheScoreRegisteredAndReplayReloads()
    {
        Play.ToLevel(2);
        Until(() => Active("ReviveMenu"));
        Play.Do("click ButtonNoThanksRevive", "wait 1");
        Assert.Equal("Try again", Label("LabelPauseTitle"));
        Assert.True(Active("ButtonReplay") && Active("ButtonQuit") && !Active("ButtonResume"));
        Assert.True(Logged("missionFailed"));
        Assert.Equal(Model.ScoreUpdater.CurrentScore, UserProfileManager.Instance.GetHighscore());
        GameController game = GameController.Instance;
        Play.Do("click ButtonReplay", "wait 3");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(game, GameController.Instance);
    }

    [Fact] // job 56
    public void ACrashOpensTheRevivePopupAFreeReviveClearsTheWayAndOneAdRevivesOnce()
    {
        Play.ToLevel(2);
        Until(() => Active("ReviveMenu"));
        Assert.Equal("Free", Label("LabelReviveCost"));
        Assert.False(Active("HUD"));
        Assert.True(Logged("missionReviveImpression"));
        Assert.Equal(0.99f, SaveManager.Data.playerSkillFactor, 3);
        Timer timer = UnityEngine.Object.FindObjectOfType<GameView>().timerRevive;
        float left = timer.TimeRemaining;
        // Three seconds of the timer pass for a hold of one.
        Play.Do("hold OutsideRevive 1"); // a hold outside the popup runs its timer three times as fast
        Assert.Equal(left - 3f, timer.TimeRemaining, 1);
        Assert.Equal(1f, timer.speed);
        Play.Do("click ButtonRevive");
        Assert.Equal("3", Label("LabelTimeToResume"));
        Assert.True(TimeManager.CustomTimeScale < 0.001f);
        // The free revive leaves no obstacle within 150 ahead.
        Assert.False(ObstacleNear(150));
        Play.Do("wait 4");
        Assert.True(Active("HUD") && Controller.Instance.IsPlayerAlive());
        Assert.Equal(1f, TimeManager.CustomTimeScale);

        Until(() => Active("ReviveMenu"));
        Play.Do("click ButtonWatchAd", "wait 1");
        Assert.False(Active("ReviveMenu"));
        Assert.Equal(1, Model.adWatchRevives);
        Play.Do("wait 4");
        Until(() => Active("ReviveMenu"));
        // Only one ad revive per level.
        Assert.False(Active("ButtonWatchAd"));
        Assert.Equal(2, Model.totalRevivesThisLevel);
    }

    [Fact] // job 56
    public void PaidRevivesCostMoreEachTimeThenTheMiniShopOpens()
    {
        Play.ToLevel(4);
        // 45 butterflies pay the 20 and then the 25 revive, leaving none for a third.
        SaveManager.Data.economy.Add(Currency.Butterflies, 45 - SaveManager.Data.economy.Get(Currency.Butterflies));
        Until(() => Active("ReviveMenu"));
        Assert.StartsWith("20", Label("LabelReviveCost"));
        Play.Do("click ButtonRevive", "wait 4");
        Assert.Equal(25, SaveManager.Data.economy.Get(Currency.Butterflies));
        Until(() => Active("ReviveMenu"));
        Assert.StartsWith("25", Label("LabelReviveCost"));
        Play.Do("click ButtonRevive", "wait 4");
        Assert.Equal(0, SaveManager.Data.economy.Get(Currency.Butterflies));
        Until(() => Active("ReviveMenu"));
        // With too few butterflies, the revive opens the mini shop and stops the popup's timer.
        Play.Do("wait 2", "click ButtonRevive", "wait 10");
        Assert.True(Active("MiniShop") && Active("ReviveMenu"));
        Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<GameView>().timerRevive.speed);
        Play.Do("click ButtonCloseShop", "wait 6");
        Assert.False(Active("ReviveMenu"));
        // Closing the shop without buying declines the revive.
        Assert.True(Active("PauseMenu"));
    }

    [Fact] // jobs 58, 71
    public void PauseStopsTheRunResumeCountsDownAndQuitAsksFirst()
    {
        Play.ToLevel(2);
        Play.Do("wait 5", "click ButtonPause");
        float z = Controller.Instance.transform.position.z;
        Play.Do("wait 1");
        Assert.True(Active("PauseMenu") && !Active("HUD") && !Active("ButtonReplay"));
        // Paused, the runner does not move, and the main camera is off.
        Assert.Equal(z, Controller.Instance.transform.position.z);
        Assert.False(Model.cameraController.mainCamera.enabled);
        Play.Do("click ButtonResume");
        Assert.Equal("3", Label("LabelTimeToResume"));
        // 0.9 seconds into the countdown it shows 2, and the runner has still not moved.
        Play.Do("wait 0.9");
        Assert.Equal("2", Label("LabelTimeToResume"));
        Assert.Equal(z, Controller.Instance.transform.position.z);
        Play.Do("wait 3.1");
        Assert.True(Active("HUD") && Model.cameraController.mainCamera.enabled);
        Assert.True(Controller.Instance.transform.position.z > z);

        Play.Do("click ButtonPause", "click ButtonQuit");
        Assert.True(Active("ConfirmQuitMenu"));
        Play.Do("click ButtonNoQuit");
        Assert.False(Active("ConfirmQuitMenu"));
        Play.Do("click ButtonQuit", "click ButtonConfirmQuit", "wait 3");
        Assert.True(Logged("missionAbandoned"));
        // Quitting goes back to build index 2, the map.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }
}
