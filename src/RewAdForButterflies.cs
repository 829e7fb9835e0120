/*
 * Grants butterflies for watching a rewarded ad. Setup reads the amount and gives the cost label
 * the localized text ID "GAME_WATCH_AD". It leaves the buy button enabled only while an ad is
 * ready. The OnRewAdReady event re-enables the button later. Buy shows the ad; the first callback
 * adds the butterflies and saves, and the second only logs.
 */
using TabTale;

public class RewAdForButterflies : TransactionHandler
{
	#region Inspector properties/serialized fields
	#endregion
	
	#region Public properties
	#endregion
	
	#region Private properties
	/// <summary>
	/// Stays 1 until Setup parses the second info token.
	/// </summary>
	int butterfliesAmount = 1;
    /// <summary>
    /// Holds the same panel as the base item, for use by the ad-ready callback.
    /// </summary>
    private PanelShopItem shopItem;
    #endregion
    #region Unity events
    private void OnEnable ()
	{
        // RewardedAdReady uses shopItem, so this relies on Setup having run before the event
        // fires.
        PersistentSelfGeneratingSingleton<AdsManager>.Instance.OnRewAdReady += RewardedAdReady;
	}
	private void OnDisable ()
	{
        if (PersistentSelfGeneratingSingleton<AdsManager>.InstanceExists)
        {
            PersistentSelfGeneratingSingleton<AdsManager>.Instance.OnRewAdReady -= RewardedAdReady;
        }
    }

	#endregion
	
	#region Private Methods
	#endregion
	
	#region Public Methods
	public override void Buy()
	{
        // "ShopButterflies" is the ad placement name passed to the ads manager, and the second
        // argument is null.
        PersistentSelfGeneratingSingleton<AdsManager>.Instance.ShowRewardedAd("ShopButterflies", null, () =>
        {
            OperationalManager.Log("rewarding user in shop for rw ad");
            SaveManager.Data.economy.Add(Currency.Butterflies, butterfliesAmount);
            SaveManager.Instance.SaveLocally();
        },
        ()=>
        {
            OperationalManager.Log("user did not complete the rew ad. Skipping");
        });
	}

	public override void Setup(PanelShopItem aItem)
	{
		base.Setup(aItem);
        shopItem = aItem;
		string[] infoParts = item.configInfo.itemInfo.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		butterfliesAmount = int.Parse(infoParts[1]);

		// The plain text is replaced by localized text once a LocalizedLabel with this textID is
		// in place. A LocalizedLabel is added only if one is missing, so repeated Setup calls do
		// not add duplicates.
		aItem.labelCost.text = "Watch Ad";
		if (aItem.labelCost.GetComponent<LocalizedLabel>() == null)
		{
			aItem.labelCost.gameObject.AddComponent<LocalizedLabel>();
		}
		aItem.labelCost.GetComponent<LocalizedLabel>().textID = "GAME_WATCH_AD";

		aItem.labelDescription.text = butterfliesAmount + " " + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol (Currency.Butterflies);
        // The button is reset to enabled first, so a disabled state from an earlier Setup does not
        // carry over when an ad is ready.
        aItem.buttonBuy.interactable = true;
        if (!PersistentSelfGeneratingSingleton<AdsManager>.Instance.IsAdReady())
        {
            aItem.buttonBuy.interactable = false;
        }
    }

    /// <summary>
    /// This only ever enables the button. Nothing in this class disables it again after an ad has
    /// been shown.
    /// </summary>
    private void RewardedAdReady()
    {
        shopItem.buttonBuy.interactable = true;
    }
    #endregion

    #region Coroutines
    #endregion
}
