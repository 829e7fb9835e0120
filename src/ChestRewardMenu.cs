/*
 * Drives the chest menu. It mirrors the saved list of available chests into up to four icons, a
 * count label, a countdown and one of four action buttons, and it turns a chest into loot.
 * UpdateChestMenu is the only refresh path; Start, OnTick, the start-opening handler,
 * CollectReward and the chest-list change event all call it. CollectReward picks a chest, shows
 * its 3D model, rolls a reward from config, removes the chest, credits stickers and currencies,
 * saves and logs an analytics payload. Opening early costs butterflies or a rewarded ad, and both
 * paths end in CollectReward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// This script handles the interaction with HUDs
/// </summary>
public class ChestRewardMenu : MonoBehaviour
{
    #region statics

    /// <summary>
    /// Within this class, only OnButtonCollect uses it, to re-check infinite-level status.
    /// </summary>
    public MainMenuView menuView;
    /// <summary>
    /// Indexed by the integer value of ChestType, so its order must follow the enum's order.
    /// GetSpriteForChest reads it.
    /// </summary>
    public Sprite[] spritesChest;

    #endregion

    /// <summary>
    /// Unity references
    /// </summary>
    #region unity references

    [SerializeField] private Button buttonBuyChestReward;
    [SerializeField] private Button buttonBuyChests;
    /// <summary>
    /// OnButtonBuyChests invokes the click events of buttonCloseChestMenu and buttonOpenShop, so
    /// their listeners run as if the player had tapped them.
    /// </summary>
    [SerializeField] private Button buttonCloseChestMenu;
    [SerializeField] private Button buttonOpenShop;

    [SerializeField]public Button buttonChest;
    
    [SerializeField] private Button buttonGetChestReward;
    [SerializeField] private Button buttonStartOpeningChest;

    /// <summary>
    /// Needs at least four entries, because UpdateChestMenu writes slots 0 to 3 whatever the chest
    /// count.
    /// </summary>
    [SerializeField] private Image[] chestImages;

    /// <summary>
    /// Indexed by ChestType value like spritesChest. CollectReward hides every entry and then shows
    /// the one for the rewarded chest.
    /// </summary>
    [SerializeField]private GameObject[] chests3D;

    /// <summary>
    /// If this is unassigned, UpdateChestMenu returns before touching any other UI.
    /// </summary>
    [SerializeField] private TextMeshProUGUI labelAvailableChests;
    [SerializeField] private TextMeshProUGUI labelTimeRemaining;
    [SerializeField]public Button buttonExit;

    [SerializeField]
    private GameObject parent3DChestOpenning;

    /// <summary>
    /// Receives the rolled loot in CollectReward before that loot is added to the saved economy.
    /// </summary>
    [SerializeField] private EconomyUpdater rewardText;

    [SerializeField] private ShopController panelShop;

    [SerializeField] private AudioSource audioSource;
    #endregion

    /// <summary>
    /// Private Fields
    /// </summary>
    #region private fields

    private int secondsUntilChestOpen;

    #endregion

    #region statics methods

    /// <summary>
    /// Static wrapper over the saved data's next-sticker call. CollectReward calls it once per
    /// sticker in a reward.
    /// </summary>
    public static string GetRandomSticker()
    {
        string sticker = SaveManager.Data.GetNextSticker();

        return sticker;
    }
    /// <summary>
    /// Parses the saved chest-type name into ChestType and uses its integer value as the sprite
    /// index. Enum.Parse throws for a name that is not a ChestType member.
    /// </summary>
    public Sprite GetSpriteForChest(String chestID)
    {
        return spritesChest[(int)(ChestType)System.Enum.Parse(typeof(ChestType), chestID)];
    }

    #endregion

    // UI button events
    public void OnButtonBuyChests()
    {
        // Closes the chest menu and opens the shop through the two buttons' click events, then
        // selects shop tab 3. OnButtonOpenNow also lands here when butterflies run short.
        Anl.LogShopEntered("0", "mainShop", "general", "chestMenu");

        buttonCloseChestMenu.onClick.Invoke();
        buttonOpenShop.onClick.Invoke();
        panelShop.ShowTab(3);
    }

    public void OnButtonGetChestReward()
    {
        CollectReward();
    }

    /// <summary>
    /// Pays butterflies to open a chest at once. secondsUntilChestOpen holds whatever the last
    /// UpdateChestMenu computed, so the charge matches the price shown on the rush button.
    /// </summary>
    public void OnButtonOpenNow()
    {
        int secondsPerButterfly =
            Constants.Config.chestData.GetChestOpenPrice(SaveManager.Data.chestData.availableChests[0].chestType);

        // Integer division plus one: with 3600 seconds left at 60 per butterfly the cost is
        // 3600/60 + 1 = 61, and with 125 seconds it is 2 + 1 = 3. A configured price of zero
        // throws DivideByZeroException.
        int butterfliesCost = (secondsUntilChestOpen/ secondsPerButterfly) + 1;

        if (SaveManager.Data.economy.Get(Currency.Butterflies)>= butterfliesCost)
        {
            // The deduction happens before CollectReward, which saves, so the spend and the reward
            // are written in the same save.
            SaveManager.Data.economy.Add(Currency.Butterflies,-butterfliesCost);
            CollectReward();
                 
            parent3DChestOpenning.SetActive(true);
        }
        else
        {
            OnButtonBuyChests();
        }
    }

    /// <summary>
    /// The success callback collects the chest just as a paid rush does. The skip callback only
    /// logs and leaves the chest and its timer untouched.
    /// </summary>
    public void OnButtonRushWithAd()
    {
        AdsManager.Instance.ShowRewardedAd("RushChest", null,
                    () =>
                    {
                        OperationalManager.Log("succesfully rushed chest with ad");
                        CollectReward();
                        parent3DChestOpenning.SetActive(true);
                    },
                    () =>
                    {
                        OperationalManager.Log("skipping chest rush");
                    });
    }

	public void OnButtonStartOpeningChest()
    {
	    // Stores the server time as a string. UpdateChestMenu later passes it to
	    // TimeKeeper.SecondsRemaining to drive the countdown, and the local save keeps the timer
	    // across sessions.
	    SaveManager.Data.chestData.timeChestStartedOpening = TimeKeeper.Instance.GetLegitServerNowTime().ToString();
        UpdateChestMenu();
        SaveManager.Instance.SaveLocally();
    }

	/// <summary>
	/// Event handler for "Collect" button click
	/// </summary>
	public void OnButtonCollect()
	{
        // For the automatically granted first chest, the completion flag is set and saved once and
        // the exit button is clicked. The infinite-level check runs either way.
        if (SaveManager.Data.firstChestAutoRewarded&& 
            SaveManager.Data.firstChestAutoRewardCompleted ==false)
        {
            SaveManager.Data.firstChestAutoRewardCompleted = true;
            SaveManager.Instance.SaveLocally();
            buttonExit.onClick.Invoke();
        }
        menuView.CheckInfiniteLevelsStatus();
    }

    public void OnTick()
    {
        // Refreshing on each tick keeps the countdown label and the choice between rush and
        // collect in step with the clock.
        UpdateChestMenu();
    }

    private void PlayChestSound()
    {
        // Plays only when an AudioSource is assigned and the saved sound setting is on.
        if ((audioSource != null) && (SaveManager.Data.isSoundOn))
        {
            audioSource.Play();
        }
        
    }

    private void CollectReward()
    {
        // Precondition: at least one chest is available. With an empty list, the indexing below
        // throws ArgumentOutOfRangeException.
        Debug.Assert(SaveManager.Data.chestData.availableChests.Count > 0);

        //reward chest first if available
        SaveData.ChestSaveData.ChestInfo chestToReward;

        // VIP missions take the last chest in the list. Every other mission takes the front chest,
        // which is the one UpdateChestMenu times.
        if (PersistentData.CurrentLevel.missionType == MissionType.Vip)
            chestToReward = SaveManager.Data.chestData.availableChests[SaveManager.Data.chestData.availableChests.Count - 1];
        else
        {
            chestToReward = SaveManager.Data.chestData.availableChests[0];
        }

        //Show 3d chest open
        parent3DChestOpenning.SetActive(true);

        foreach (var chest in chests3D)
        {
            chest.SetActive(false);
        }
        // The 3D model follows the chest's own type, even when the loot below is rolled from the
        // First table.
        chests3D[(int)(chestToReward.GetChestType())].SetActive(true);


        PrefLikeDictionaryWithInts randomReward;

        // Until the player has received a first chest, the loot comes from the First table
        // whatever the chest's type.
        if (SaveManager.Data.hasReceivedFirstChest)
        {
            randomReward = CreateChestReward(chestToReward.GetChestType());
        }
        else
        {
            randomReward = CreateChestReward(ChestType.First);
        }
        
        // A reward without a Stickers entry yields -1, so the sticker loop below runs zero times.
        int numberOfStickersInReward = randomReward.Get("Stickers", -1);


        SaveManager.Data.chestData.RemoveChest(chestToReward);

        // The opening timer is cleared only outside VIP missions. A VIP collection takes the last
        // chest and leaves the front chest's timer running.
        if(PersistentData.CurrentLevel.missionType != MissionType.Vip)
        {
            SaveManager.Data.chestData.timeChestStartedOpening = null;
            UpdateChestMenu();
        }

        PlayChestSound();

        // The economy display is updated from the loot before economy.Add below credits it.
        rewardText.UpdateEconomyFromLoot(randomReward);

        for (int i = 0; i < numberOfStickersInReward; i++)
        {
            string newSticker = ChestRewardMenu.GetRandomSticker();
            SaveManager.Data.stickerData.AddSticker(newSticker, 1, $"Chest {chestToReward.GetChestType()}");
        }
        SaveManager.Data.economy.Add(randomReward);
        // This save covers the chest removal, the stickers, the currencies and any butterfly spend
        // made in OnButtonOpenNow.
        SaveManager.Instance.SaveLocally();

        // Builds the analytics payload. rewardProducts gets an items array when stickers were won
        // and a virtualCurrencies array when butterflies or ladybugs were; categories with nothing
        // in them are left out. Example: 2 stickers and 50 ladybugs give one Sticker item of
        // amount 2 and one GRIND currency entry of amount 50.
        Dictionary<string, object> customParams = new Dictionary<string, object>();
        Dictionary<string, Dictionary<string, object>[]> rewardProducts = new Dictionary<string, Dictionary<string, object>[]>();

        if (numberOfStickersInReward > 0)
        {
            Dictionary<string, object> stickerObj = new Dictionary<string, object>();
            Dictionary<string, object> itemObj = new Dictionary<string, object>();
            itemObj.Add("itemAmount", numberOfStickersInReward);
            itemObj.Add("itemName", "Sticker");
            itemObj.Add("itemType", "Sticker");
            stickerObj.Add("item", itemObj);

            List<Dictionary<string, object>> listOfItems = new List<Dictionary<string, object>> { };
            listOfItems.Add(stickerObj);

            rewardProducts.Add("items", listOfItems.ToArray());
        }

        List<Dictionary<string, object>> listOfCurrencies = new List<Dictionary<string, object>>();

        int butterfliesInReward =
            randomReward.Get("Butterflies", -1);

        if (butterfliesInReward > 0)
        {
            Dictionary<string, object> butterfliesObj = new Dictionary<string, object>();
            Dictionary<string, object> innerCurrencyObj = new Dictionary<string, object>();
            innerCurrencyObj.Add("virtualCurrencyAmount", butterfliesInReward);
            innerCurrencyObj.Add("virtualCurrencyName", "Butterflies");
            // In the payload, butterflies are tagged PREMIUM and ladybugs GRIND.
            innerCurrencyObj.Add("virtualCurrencyType", "PREMIUM");
            butterfliesObj.Add("virtualCurrency", innerCurrencyObj);
            listOfCurrencies.Add(butterfliesObj);
        }

        int ladyBugsInReward = randomReward.Get("Ladybugs", -1);


        if (ladyBugsInReward > 0)
        {
            Dictionary<string, object> ladyBugsObj = new Dictionary<string, object>();
            Dictionary<string, object> innerCurrencyObj = new Dictionary<string, object>();
            innerCurrencyObj.Add("virtualCurrencyAmount", ladyBugsInReward);
            innerCurrencyObj.Add("virtualCurrencyName", "Ladybugs");
            innerCurrencyObj.Add("virtualCurrencyType", "GRIND");
            ladyBugsObj.Add("virtualCurrency", innerCurrencyObj);
            listOfCurrencies.Add(ladyBugsObj);
        }

        if (listOfCurrencies.Count > 0)
        {
            rewardProducts.Add("virtualCurrencies", listOfCurrencies.ToArray());
        }

        customParams.Add("rewardName", chestToReward.chestType.ToString());
        customParams.Add("rewardProducts", rewardProducts);

        // Logged as chestRushed for every collection, whichever button led here.
        Anl.LogRewardCollected("chestRushed", customParams);

    }

    /// <summary>
    /// For Normal, Special or Vip, picks a uniformly random element of that type's configured
    /// array; the integer Random.Range excludes its upper bound, so the index stays in range. Any
    /// other type, First included, returns the first entry of firstChestReward. An empty array
    /// makes Range return 0, and indexing it then throws.
    /// </summary>
    private PrefLikeDictionaryWithInts CreateChestReward(ChestType typeOfChest)
    {
        PrefLikeDictionaryWithInts reward;

        if (typeOfChest == ChestType.Normal)
        {
            reward = Constants.Config.chestData.randomNormalChestRewards[
                UnityEngine.Random.Range(0, Constants.Config.chestData.randomNormalChestRewards.Length)];
        }
        else if (typeOfChest == ChestType.Special)
        {
            reward = Constants.Config.chestData.randomSpecialChestRewards[
            UnityEngine.Random.Range(0, Constants.Config.chestData.randomSpecialChestRewards.Length)];
        }
        else if (typeOfChest == ChestType.Vip)
        {
            reward = Constants.Config.chestData.randomVipChestRewards[
            UnityEngine.Random.Range(0, Constants.Config.chestData.randomVipChestRewards.Length)];
        }

        else
        {
            reward = Constants.Config.chestData.firstChestReward[0];
        }

        return reward;
    }

    #region instance methods

    // Event handlers

    void OnAvailableChestsModified()
    {
        // Refreshes first and then hides all four action buttons. ActivateThisButton skips only
        // buttons that are already active, so the next UpdateChestMenu, for example from OnTick,
        // shows the right one again.
        UpdateChestMenu();
        DisableAllButtons();
    }


    // life-cycle

    void OnDestroy()
    {
        // Unsubscribes only while a SaveManager instance still exists, pairing with the
        // subscription in Start.
        if (SaveManager.InstanceExists)
        {
            SaveManager.Data.chestData.onChestListModified -= OnAvailableChestsModified;
        }
    }

    /// <summary>
    /// Draws the menu once, then listens for chest-list changes until OnDestroy.
    /// </summary>
    void Start()
    {        
        UpdateChestMenu();
        SaveManager.Data.chestData.onChestListModified += OnAvailableChestsModified;
    }

    #endregion

    private void DisableAllButtons()
    {
        buttonStartOpeningChest.gameObject.SetActive(false);
        buttonGetChestReward.gameObject.SetActive(false);
        buttonBuyChestReward.gameObject.SetActive(false);
        buttonBuyChests.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns early when the requested button is already active in the hierarchy; otherwise it
    /// shows that button and hides the other three. A button that is none of the four changes
    /// nothing.
    /// </summary>
    void ActivateThisButton(Button buttonToActivate)
    {

        if (buttonToActivate.gameObject.activeInHierarchy)
        {
            //skipping this as this button is already activated
            return;
        }

        if (buttonToActivate == buttonStartOpeningChest)
        {
            buttonStartOpeningChest.gameObject.SetActive(true);
            buttonBuyChests.gameObject.SetActive(false);
            buttonGetChestReward.gameObject.SetActive(false);
            buttonBuyChestReward.gameObject.SetActive(false);
        }
        if (buttonToActivate == buttonBuyChests)
        {
            buttonStartOpeningChest.gameObject.SetActive(false);
            buttonBuyChests.gameObject.SetActive(true);
            buttonGetChestReward.gameObject.SetActive(false);
            buttonBuyChestReward.gameObject.SetActive(false);
        }
        if (buttonToActivate == buttonGetChestReward)
        {
            buttonStartOpeningChest.gameObject.SetActive(false);
            buttonBuyChests.gameObject.SetActive(false);
            buttonGetChestReward.gameObject.SetActive(true);
            buttonBuyChestReward.gameObject.SetActive(false);
        }
        if (buttonToActivate == buttonBuyChestReward)
        {
            buttonStartOpeningChest.gameObject.SetActive(false);
            buttonBuyChests.gameObject.SetActive(false);
            buttonGetChestReward.gameObject.SetActive(false);
            buttonBuyChestReward.gameObject.SetActive(true);
            
        }
    }

    /// <summary>
    /// Rebuilds the menu from the saved chest list. With no chests it shows the buy button, and a
    /// First-type chest at the front is collectable at once. Otherwise, no start time shows the
    /// start button; a start time shows the countdown with a rush price, or the collect button once
    /// time has run out.
    /// </summary>
    private void UpdateChestMenu()
    {
        List<SaveData.ChestSaveData.ChestInfo> chests = SaveManager.Data.chestData.availableChests;

        if (labelAvailableChests == null)
            return;

        labelAvailableChests.text = chests.Count.ToString();

        // Only the first four chests get icons, but extra chests still count in the label.
        for (int i = 0; i < chests.Count; i++)
        {
            if (i < 4)
            {
                chestImages[i].enabled = true;
                chestImages[i].sprite = GetSpriteForChest(chests[i].chestType);
            }
        }
        // Hides the unused icon slots: with 2 chests, slots 2 and 3 are disabled, and with 4 or
        // more the loop does not run.
        for (int i = chests.Count; i < 4; i++)
            chestImages[i].enabled = false;

        // Cleared so that only the branches below that set it show text. The empty-list branch
        // leaves it blank.
        labelTimeRemaining.text = null;


        if (chests.Count == 0)
        {
            ActivateThisButton(buttonBuyChests);
            return;
        }

        string openingStartTime = SaveManager.Data.chestData.timeChestStartedOpening;

        // The First chest needs no timer. It shows the collect button directly, labelled FREE, and
        // sets the rush button's text to the next-chest message.
        if (chests[0].chestType == ChestType.First.ToString())
        {
            buttonGetChestReward.gameObject.SetActive(true);
            labelTimeRemaining.text = Loc.Get("CHEST_READY");

            var chestPurchaseText = buttonBuyChestReward.GetComponentInChildren<TextMeshProUGUI>();
            chestPurchaseText.text = Loc.Get("NEXT_CHEST");

            var localizedLabel = buttonGetChestReward.GetComponentInChildren<LocalizedLabel>();
            localizedLabel.textID = "FREE";
        }
        else
        {
            if (string.IsNullOrEmpty(openingStartTime))
            {
                ActivateThisButton(buttonStartOpeningChest);
            }
            else
            {
                // The opening duration follows the type of the chest being opened.
                int timeToOpenChest = chests[0].chestType == ChestType.Normal.ToString() ? Constants.Config.chestData.normalChestSecondsToOpen : Constants.Config.chestData.specialChestSecondsToOpen;

                // The result is kept in the field so OnButtonOpenNow charges the price shown here.
                // Every type other than Normal, Vip included, uses specialChestSecondsToOpen.
                secondsUntilChestOpen = TimeKeeper.Instance.SecondsRemaining(openingStartTime, timeToOpenChest);
                if (secondsUntilChestOpen > 0)
                {
                    labelTimeRemaining.text = TimeKeeper.FormatSeconds(secondsUntilChestOpen);

                    ActivateThisButton(buttonBuyChestReward);
                    var openRushLabel = buttonBuyChestReward.GetComponentInChildren<TextMeshProUGUI>();

                    int secondsPerButterfly =
                        Constants.Config.chestData.GetChestOpenPrice(SaveManager.Data.chestData.availableChests[0].chestType);

                    // Same formula as OnButtonOpenNow: with 125 seconds left at 60 per butterfly,
                    // the label shows 3.
                    int butterfliesCost = (secondsUntilChestOpen / secondsPerButterfly) + 1;

                    openRushLabel.text = Loc.Get("OPEN_NOW_FOR", butterfliesCost, 
                       Constants.Instance.GetCurrencySymbol(Currency.Butterflies));
                }
                else
                {
                    // This path uses SetActive directly rather than ActivateThisButton, so the
                    // other buttons keep their current state.
                    buttonGetChestReward.gameObject.SetActive(true);
                    labelTimeRemaining.text = Loc.Get("CHEST_READY");
                }

            }
        }
    }
}
