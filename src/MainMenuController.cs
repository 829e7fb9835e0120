/*
 * Drives the main menu scene. On Awake it either sends a player who hasn't finished the gameplay
 * tutorial straight into the first level, or fills the level list and shop, starts the music and
 * offers the subscription promo and daily reward. Its public methods answer UI buttons and
 * toggles. Play paths wait for an AdsManager callback after an interstitial or rewarded ad, then
 * GoToLevel reads view.currentSelectedLevel and hands it to MainMenuModel.LoadLevel. Settings and
 * rewards write SaveManager.Data and then call SaveLocally, and
 * Constants.Instance.playerIsInLevel, set when play starts, blocks character switching.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] MainMenuModel model;
    [SerializeField] MainMenuView view;
    
    private void Awake()
    {
        // With no PersistentData yet, the first level of the first episode becomes the current
        // level, so CurrentLevel is never left unset when the menu opens first.
        if (!PersistentData.InstanceExists)
        {
            PersistentData.CurrentLevel = LevelManager.Instance.episodes[0].levels[0];
        }

        // With the tutorial disabled, the first level gets three stars and the menu tutorial is
        // marked done, so the menu tutorial object is destroyed below.
        if(Constants.Instance.isTutorialDisabled)
        {
            SaveManager.Data.SetStarsForLevel(3, LevelManager.Instance.episodes[0].levels[0]);
            SaveManager.Data.isMainMenuTutorialDone = true;
        }

        if (SaveManager.Data.IsGameplayTutorialDone())
        {
            //Populate panel with levels based on save data
            view.PopulateLadyblog(OnLevelButtonClick);
            view.PopulateShop();

            LoadingScreen.Instance.Hide();
            model.PlayMenuMusic();
            
            CheckForSubscriptionPromo();

            // The daily reward is checked only once the menu tutorial is done; until then the
            // tutorial object stays in the scene and no reward panel opens.
            if (SaveManager.Data.isMainMenuTutorialDone)
            {
                Destroy(view.mainMenuTut.gameObject);
                CheckAndShowDailyRewardOrPromo();
            }
        }
        else
        {
            // A player who hasn't finished the gameplay tutorial never sees the menu and is sent
            // into the first level at once.
            MainMenuModel.LoadLevel(LevelManager.Instance.episodes[0].levels[0]);
        }

        // Both flags are cleared each time the menu wakes, undoing what OnButtonPlay set before
        // the last level started.
        Constants.Instance.playerIsInLevel = false;
        SaveManager.Data.skipSchedulingThisTime = false;

        Anl.Log(
            Anl.Event.mainScreen,
            Anl.Params.subscriptionStatus, Constants.Instance.SubscriptionStatusForAnalytics().ToString(),
            Anl.Params.subscriptionDays, SaveManager.Data.SubscriptionDays
        );
    }

    /// <summary>
    /// The streak is reset or kept before the panel shows, and it is saved at once, so a restart
    /// doesn't keep a streak that should have been reset.
    /// </summary>
    public void CheckAndShowDailyRewardOrPromo()
    {
        if (model.ShouldShowDailyRewardStreak())
        {
            model.UpdateDailyRewardStreak();
            view.ShowDailyReward();
            SaveManager.Instance.SaveLocally();
        }
    }

    void CheckForSubscriptionPromo()
    {
        if (Constants.Instance.ShouldShowSubscriptionPromo())
        {
            view.ShowSubscriptionPromo();
        }
    }

    public void OnButtonShop()
    {
        Anl.LogShopEntered("0", "mainShop", "general", "mainMenu");

        view.InitShop();
    }

    public void OnButtonLanguage(LanguageButton aLanguageButton)
    {
        // The chosen language is stored as the name of the button's language value and saved at
        // once.
        SingletonMonoPersistent<Loc>.Instance.CurrentLanguage = aLanguageButton.language.ToString();
        SaveManager.Instance.SaveLocally();
    }

    public void OnButtonLink(string aURL)
    {
        Application.OpenURL(aURL);
    }

    public void OnButtonPlay()
    {
        // The flags are set before the interstitial so they already hold while the ad plays. When
        // no ad is shown the level loads at once.
        PluginManager.HideBanners();
        Constants.Instance.playerIsInLevel = true;
        SaveManager.Data.skipSchedulingThisTime = true;

        AdsManager.Instance.ShowInterstitial(
            location: "sceneTransitions",
            onClosed: () => { GoToLevel(); },
            onFailed: () => { GoToLevel(); });
    }

    /// <summary>
    /// Unlike OnButtonPlay, this sets no level flags and loads the selected level only after the
    /// rewarded ad succeeds; on failure it only calls the caller's onRvFailed and stays in the
    /// menu.
    /// </summary>
    public void OnButtonPlayFree(Action onRvSuccesfull = null, Action onRvFailed = null)
    {
        AdsManager.Instance.ShowRewardedAd(
            origin: "ButtonRVFreeRun",
            onSuccess: () => {
                OperationalManager.Log("rewarding user in shop for rw ad");
                onRvSuccesfull?.Invoke();
                GoToLevel();
            },
            onFailed: () => {
                onRvFailed?.Invoke();
                OperationalManager.Log("user did not complete the rew ad. Skipping");
            }
        );
    }

    public void OnButtonRestorePurchases()
    {
        BillingManager.Instance.RestorePurchases((resBool) =>
        {
            // Ads are removed only when the restore reports success and one of the two products is
            // owned; a failed restore or other restored items change nothing.
            if (resBool && (BillingManager.Instance.IsPurchased(BuyStuffForRealMoney.GetIAPId("removeads")) ||
                BillingManager.Instance.IsPurchased(BuyStuffForRealMoney.GetIAPId("bundlepack"))))
            {
                AdsManager.Instance.RemoveAdsForever();
            }
        });
    }

    public void BuySubscription(Action OnPurchaseSuccesfull)
    {
        Anl.LogEventForShopClick("com.norsano.ladybug.weeklysubscription", "subscription", "subscription");

        // Only success is handled, as the two null arguments give no callbacks for failure or
        // cancel. A new purchase starts SubscriptionDays again at 0 and lets the magnets tutorial
        // show again.
        BillingManager.Instance.PurchaseItem(
            "com.norsano.ladybug.weeklysubscription",
            onSuccess: (PurchaseDetails res) =>
            {                
                Constants.Instance.shouldCheckSubscriptionFromService = true;
                Constants.Instance.NotifySubscriptionInfoChanged();
                Constants.Instance.AddSubscriptionDailyRewards();                

                SaveManager.Data.wasSubscribed = true;
                SaveManager.Data.SubscriptionDays = 0;
                SaveManager.Data.subMagnetsTutorialShown = false;
                OnPurchaseSuccesfull?.Invoke();
            }, 
            null,
            null
        );
    }

    public void OnButtonTutorial()
    {
        MainMenuModel.LoadLevel(LevelManager.Instance.episodes[0].levels[0]);
    }

    public void OnCollectReward()
    {
        model.CollectReward();
        view.HideDailyRewardMenu();
    }

    public void OnCollectDoubleReward()
    {
        // With no ad ready the tap does nothing. Success only marks the reward doubled and
        // refreshes the button; the reward is given later by OnCollectReward.
        if (AdsManager.Instance.IsAdReady())
        {
            AdsManager.Instance.ShowRewardedAd(
                origin: "DoubleDailyReward",
                onSuccess: () => {
                    model.DoubleCurrentReward();
                    view.Update2XRewardButtonAndAmount();
                },
                onFailed: null
            );
        }
    }

    public void OnFacebookBack()
    {
        view.DeactivateFacebookPanel();
    }

    public void OnFacebookPressed()
    {
        view.ActivateFacebookPanel();
    }

    public void OnLevelButtonClick(PanelLevel aLevelInfo)
    {
        // The details panel opens after the interstitial closes, or at once when no ad is shown.
        AdsManager.Instance.ShowInterstitial(
            location: "preLevel",
            onClosed: () => { UpdateLevelDetails(aLevelInfo); },
            onFailed: () => { UpdateLevelDetails(aLevelInfo); });
    }

    /// <summary>
    /// Each toggle handler writes its flag into the save data and saves at once, so the setting
    /// survives a restart. Music also updates the volume at once, while the sound flag only changes
    /// the save data.
    /// </summary>
    public void OnToggleLocalNotifications(UnityEngine.UI.Toggle toggle)
    {
        Debug.Log("Toggle Notification: " + toggle.isOn);
        SaveManager.Data.allowLocalNotifications = toggle.isOn;
        SaveManager.Instance.SaveLocally();

        Anl.LogEventForToggle(toggle.gameObject, toggle.isOn);
    }

    public void OnToggleMusic(UnityEngine.UI.Toggle music)
    {
        SaveManager.Data.isMusicOn = music.isOn;
        AudioManager.Instance.UpdateMusicVolume();
        SaveManager.Instance.SaveLocally();

        Anl.LogEventForToggle(music.gameObject, music.isOn);
    }

    public void OnToggleSound(UnityEngine.UI.Toggle sound)
    {
        SaveManager.Data.isSoundOn = sound.isOn;
        SaveManager.Instance.SaveLocally();

        Anl.LogEventForToggle(sound.gameObject, sound.isOn);
    }

    public void GoToFirstInfiniteLevel()
    {
        MainMenuModel.LoadLevel(LevelManager.Instance.infiniteLevels[0]);
    }
    
    /// <summary>
    /// Ordinary levels load directly. An infinite level is free the first time, when the server
    /// time is stored as its last play. Later, a replay costs butterflies in proportion to the wait
    /// still left. For example, with a config cost of 10 and 900 seconds left: 10 * 900 = 9000, /
    /// 60 = 150, / 5 = 30 butterflies, each division rounding down.
    /// </summary>
    void GoToLevel()
    {
        if (view.currentSelectedLevel.levelInfo is InfiniteLevel)
        {
            string lastPlayedForLevel = SaveManager.Data.infiniteLevelsPlayedDates.Get(view.currentSelectedLevel.levelInfo.UniqueID, null);
            if (lastPlayedForLevel == null)
            {
                SaveManager.Data.infiniteLevelsPlayedDates.Set(view.currentSelectedLevel.levelInfo.UniqueID, TimeKeeper.Instance.GetLegitServerNowTime().ToString());
                MainMenuModel.LoadLevel(view.currentSelectedLevel.levelInfo);
            }
            else
            {
                int currentButterflies = SaveManager.Data.economy.Get(Currency.Butterflies);
                int waitSecs = TimeKeeper.Instance.SecondsRemaining(lastPlayedForLevel, Constants.Config.minutesToWaitForInfiniteLevel * 60);
                int costToBypass = Constants.Config.costForInfiniteLevelPlay * waitSecs / 60 / 5;
                // A negative remaining time would give a negative cost, so it is clamped to 0 and
                // a replay after the wait is free but still stamps a new time.
                if (costToBypass < 0)
                {
                    costToBypass = 0;
                }
                if (currentButterflies >= costToBypass)
                {
                    SaveManager.Data.economy.Set(Currency.Butterflies, currentButterflies - costToBypass);
                    SaveManager.Data.infiniteLevelsPlayedDates.Set(view.currentSelectedLevel.levelInfo.UniqueID, TimeKeeper.Instance.GetLegitServerNowTime().ToString());
                    MainMenuModel.LoadLevel(view.currentSelectedLevel.levelInfo);
                }
                else
                {
                    // OnButtonPlay set this flag before the ad, so it is cleared here when the
                    // level can't be paid for and the player goes to the shop.
                    Constants.Instance.playerIsInLevel = false;
                    view.SendToShop();
                }
            }
            // Both infinite-level outcomes change the save data, either the stored time or
            // butterflies, so it is saved at once.
            SaveManager.Instance.SaveLocally();
        }
        else
        {
            MainMenuModel.LoadLevel(view.currentSelectedLevel.levelInfo);
        }
    }

    void UpdateLevelDetails(PanelLevel aLevelInfo)
    {
        // The interstitial may close after the daily reward or starter pack panel has opened; the
        // details panel is then skipped so it doesn't show behind that panel.
        if (view.parentForDailyRewardMenu.activeSelf || view.panelStarterPack.gameObject.activeSelf)
        {
            //Makes sure we dont have the level details panel active, when we exit the daily reward/starter pack panel
            return;
        }

        view.DeactivateMap();
        
        if (aLevelInfo.levelInfo is InfiniteLevel)
        {
            view.UpdateLevelDetailsForInfiniteLevel(aLevelInfo);
        }
        else
        {
            view.UpdateLevelDetails(aLevelInfo);
        }
    }

    public void OnNextCharacterSwipe(int i)
    {
        if (Constants.Instance.playerIsInLevel)
            return;
        
        // Character switching stays locked while a level is running and until the tutorial
        // instruction counter passes 1. The swipe and button handlers differ only in the flag
        // passed to NextCharacter.
        if (SaveManager.Data.lastTutorialInstruction <= 1)
            return;

        view.NextCharacter(i, true);
    }

    public void OnNextCharacter(int i)
    {
        if (Constants.Instance.playerIsInLevel)
            return;
        
        if (SaveManager.Data.lastTutorialInstruction <= 1)
            return;

        view.NextCharacter(i, false);
    }
}
