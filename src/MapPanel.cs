/*
 * Refreshes the map screen from saved data each time it is enabled. It updates the rewarded-video
 * button, the first-chest auto-reward, the subscribe button, a delayed tutorial start, the chest
 * ready tag with a countdown, the upgrade badge, and a one-time popup that is logged to analytics.
 * It listens for subscription changes, and a flag pairs each subscription with one removal in
 * OnDisable. If the level details screen is already open, the panel turns itself off instead.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapPanel : MonoBehaviour
{
    [SerializeField] private MainMenuTutorialManager uiTutorial;
    [SerializeField] private GameObject levelDetailsScreen;
    [SerializeField] private GameObject readyToOpenTag;
    [SerializeField] private GameObject upgradeTag;
    [SerializeField] private GameObject rewardedVideoButton;
    [SerializeField] private TextMeshProUGUI heroBundleTimerLabel;
    [SerializeField] private TextMeshProUGUI upgradesAvailable;
    [SerializeField] private GameObject heroBundleButton;
    [SerializeField] private GameObject[] bundleElements;
    [SerializeField] private TextMeshProUGUI bundlePriceText;
    [SerializeField] private string discountText;
    [SerializeField] private GameObject subscribeButton;
    public MainMenuView mainMenuView;
    public GameObject renaRougePopup;

    float secondsUntilChestOpen;
    bool hasSubscriptionInfoEvent = false;

    private void OnEnable()
    {
        // The panel deactivates itself and skips the whole refresh while level details are
        // showing.
        if (levelDetailsScreen.activeSelf)
        {
            gameObject.SetActive(false);
            return;
        }

        CheckForAds();
        CheckForFirstChestReward();
        CheckForSubscribeButton();

        // The flag keeps repeated enables from adding the handler more than once; OnDisable clears
        // it.
        if (!hasSubscriptionInfoEvent) {
            hasSubscriptionInfoEvent = true;
            SingletonMonoPrefab<Constants>.Instance.OnSubscriptionInfoChanged += OnSubscriptionInfoChanged;
        }

        // The tutorial starts after a 0.1 s scaled-time delay, through a coroutine started by
        // name, once some level index has been unlocked.
        if ((SaveManager.Data.lastUnlockedLevel > -1) && !SaveManager.Data.isMainMenuTutorialDone)
        {
            StartCoroutine("DelayCheckForTutorial");
        }

        // The chest tag is managed only after saved tutorial progress passes step 2.
        if (SaveManager.Data.lastTutorialInstruction > 2)
        {
            if (SaveManager.Data.chestData.availableChests.Count == 0) //NO CHESTS
            {
                readyToOpenTag.SetActive(false);
            }
            else
            {
                // Only the first available chest is timed. Its start time and the open duration
                // for its type give the seconds still remaining.
                string chestStartTime = SaveManager.Data.chestData.timeChestStartedOpening;

                // A normal chest gets the normal chest timer; others get the special one.
                secondsUntilChestOpen = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.SecondsRemaining
                (chestStartTime,
                    SaveManager.Data.chestData.availableChests[0].chestType == ChestType.Normal.ToString()
                        ? Constants.Config.chestData.normalChestSecondsToOpen
                        : Constants.Config.chestData.specialChestSecondsToOpen);

                // For example, 120 seconds left hides the tag, and WaitToOpen shows it after 120
                // real seconds. Unity stops that coroutine if the panel is disabled, and the next
                // enable works out the time again.
                if (secondsUntilChestOpen > 0) //If there are chests and its NOT ready for open
                {
                    readyToOpenTag.SetActive(false);
                    StartCoroutine("WaitToOpen");
                }
                else
                {
                    readyToOpenTag.SetActive(true);
                }
            }
        }

        // The badge shows the count as text and is hidden when nothing can be upgraded.
        if (SaveManager.Data.UpgradesAvailable() > 0)
        {
            upgradesAvailable.text = SaveManager.Data.UpgradesAvailable().ToString();
            upgradeTag.SetActive(true);
        }
        else
        {
            upgradeTag.SetActive(false);
        }

        // Any enable before the tutorial is done sets the popup flag, so a player who reaches the
        // map mid-tutorial never sees the popup below.
        if (!SaveManager.Data.isMainMenuTutorialDone)
        {
            SaveManager.Data.hasReceivedRenaRougePopup = true;
        }

        if (!SaveManager.Data.hasReceivedRenaRougePopup)
        {
            // The level number is padded to two characters for analytics: 7 becomes "07" and 12
            // stays "12".
            string levelNumber = SaveManager.Data.lastSelectedLevel.ToString();
            if (levelNumber.Length <= 1)
            {
                levelNumber = "0" + levelNumber;
            }

            string missionType = SaveManager.Data.lastSelectedLevelType;
            Anl.Log(Anl.Event.uiInteraction,
                new
                    object[]
                    {
                        Anl.Params.UIAction,
                        "PanelShow",
                        Anl.Params.UILocation,
                        "map",
                        Anl.Params.UIName,
                        "RenaRougePopUp",
                        Anl.Params.UIType,
                        "Panel",
                        Anl.Params.missionID,
                        levelNumber,
                        Anl.Params.missionType,
                        missionType
                    });
            // The flag is set right after showing, so the popup appears at most once per saved
            // profile.
            renaRougePopup.SetActive(true);
            SaveManager.Data.hasReceivedRenaRougePopup = true;
        }
    }

    /// <summary>
    /// Completes a pending auto-reward first. Then, for a player who has unlocked a level but never
    /// got the first chest, it adds a First chest at the front, marks and saves, and simulates the
    /// chest button click followed by the claim. Saving before the simulated clicks keeps a later
    /// enable from adding the chest again.
    /// </summary>
    void CheckForFirstChestReward()
    {
        if (SaveManager.Data.firstChestAutoRewarded && !SaveManager.Data.firstChestAutoRewardCompleted)
        {
            SaveManager.Data.firstChestAutoRewardCompleted = true;
            SaveManager.Instance.SaveLocally();
        }

        if (SaveManager.Data.hasReceivedFirstChest)
        {
            return;
        }

        if ((SaveManager.Data.lastUnlockedLevel > -1) && !SaveManager.Data.firstChestAutoRewarded)
        {
            SaveManager.Data.chestData.AddChestFirst(ChestType.First);
            SaveManager.Data.firstChestAutoRewarded = true;
            SaveManager.Instance.SaveLocally();
            mainMenuView.panelChestReward.buttonChest.onClick.Invoke();
            mainMenuView.panelChestReward.OnButtonGetChestReward();
        }
    }

    void ChangeBundleStatus(bool state)
    {
        foreach (GameObject go in bundleElements)
            go.SetActive(state);

        bundlePriceText.text = state ? discountText : Loc.Get(Terms.BUY);
    }

    void CheckForHeroBundle()
    {
        if (SaveManager.Data.ShouldShowBundle(true))
        {
            heroBundleButton.SetActive(true);
            SaveManager.Data.bundleInfo.timesShownButton++;
            Anl.LogEventForBundleImpression();
            //Change ad bundle
            if (SaveManager.Data.BundleIsActive())
            {
                ChangeBundleStatus(true);
                heroBundleTimerLabel.text = SaveManager.Data.GetHeroBundleTimeLeft();
            }
            else
                ChangeBundleStatus(false);

            if (SaveManager.Data.bundleInfo.timesShownButton > 3 && !SaveManager.Data.bundleInfo.bundleWasShown)
            {
                Anl.LogShopEntered("3", "heroBundle", "heroes", "mainMenuAutoShow");
                heroBundleButton.GetComponent<Button>().onClick.Invoke();
                SaveManager.Data.bundleInfo.bundleWasShown = true;
            }
        }
        else
        {
            heroBundleButton.SetActive(false);
        }
    }

    void CheckForBundleWithNoAds()
    {
        if (SaveManager.Data.ShouldShowBundle(false))
        {
            heroBundleButton.SetActive(true);
            SaveManager.Data.bundleInfo.timesShownButton++;
            Anl.LogEventForBundleImpression();
            //Change ad bundle
            if (SaveManager.Data.BundleIsActive())
            {
                ChangeBundleStatus(true);
                heroBundleTimerLabel.text = SaveManager.Data.GetHeroBundleTimeLeft();
            }
            else
                ChangeBundleStatus(false);

            if (SaveManager.Data.bundleInfo.timesShownButton > 3 && !SaveManager.Data.bundleInfo.bundleWasShown)
            {
                Anl.LogShopEntered("3", "heroBundle", "heroes", "mainMenuAutoShow");
                heroBundleButton.GetComponent<Button>().onClick.Invoke();
                SaveManager.Data.bundleInfo.bundleWasShown = true;
            }
        }
        else
        {
            heroBundleButton.SetActive(false);
        }
    }

    void OnSubscriptionInfoChanged() {
        CheckForSubscribeButton();
    }

    /// <summary>
    /// The subscribe button shows only when the player is eligible and not yet subscribed, and it
    /// is rechecked whenever subscription info changes.
    /// </summary>
    void CheckForSubscribeButton() {
        subscribeButton.SetActive(SingletonMonoPrefab<Constants>.Instance.IsEligibleForSubscription && !SingletonMonoPrefab<Constants>.Instance.IsSubscribed);
    }

    private void OnDisable() {
        if (hasSubscriptionInfoEvent) {
            hasSubscriptionInfoEvent = false;
            SingletonMonoPrefab<Constants>.Instance.OnSubscriptionInfoChanged -= OnSubscriptionInfoChanged;
        }
    }

    IEnumerator DelayCheckForTutorial()
    {
        yield return new WaitForSeconds(0.1f);
        uiTutorial.BeginMainMenuTutorial();
    }

    /// <summary>
    /// Uses real time so the tag appears on schedule even when time scale is changed.
    /// </summary>
    IEnumerator WaitToOpen()
    {
        yield return new WaitForSecondsRealtime(secondsUntilChestOpen);
        readyToOpenTag.SetActive(true);
    }

    /// <summary>
    /// Ad readiness is checked only on enable, so the button does not follow later changes until
    /// the panel is enabled again.
    /// </summary>
    void CheckForAds()
    {
        var isAdReady = PersistentSelfGeneratingSingleton<AdsManager>.Instance.IsAdReady();
        rewardedVideoButton.SetActive(isAdReady);
    }
}
