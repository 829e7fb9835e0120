/*
 * A real-money item that turns ads off permanently. The bought state comes from
 * Constants.AdsDisabledForever, read both on enable and in SetupIAP. It is updated again whenever
 * AdsManager raises OnAdsDisabledForever. A successful purchase calls RemoveAdsForever and marks
 * the item as bought straight away.
 */
using TabTale;

public class RemoveAdsHandler : BuyStuffForRealMoney
{
	#region Inspector properties/serialized fields
	#endregion
	
	#region Public properties
	#endregion
	
	#region Private properties
	#endregion

	#region Unity events
	private void OnEnable ()
	{
		// Each enable subscribes and each disable unsubscribes, so repeated enabling does not
		// stack handlers.
		PersistentSelfGeneratingSingleton<AdsManager>.Instance.OnAdsDisabledForever += SetupAlreadyBought;

		// Both setup methods use item, which the base Setup assigns.
		if (SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever)
		{
			SetupAlreadyBought ();
		}
		else
		{
			SetupNotBought ();
		}
	}

	private void OnDisable ()
	{
		if (PersistentSelfGeneratingSingleton<AdsManager>.InstanceExists)
		{
			PersistentSelfGeneratingSingleton<AdsManager>.Instance.OnAdsDisabledForever -= SetupAlreadyBought;
		}
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Called by the base class only after a price has been found, and it repeats the bought-state
	/// check from OnEnable.
	/// </summary>
	protected override void SetupIAP()
	{
		if (SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever)
		{
			SetupAlreadyBought ();
		}
		else
		{
			SetupNotBought ();
		}

		item.labelDescription.text = Loc.Get (item.configInfo.itemDescription);
	}

	protected override void FinishTransactionSuccessfully (PurchaseDetails pDet)
	{
		PersistentSelfGeneratingSingleton<AdsManager>.Instance.RemoveAdsForever ();
		// Marks the item bought directly, without waiting for the OnAdsDisabledForever event.
		SetupAlreadyBought ();
	}

	private void SetupAlreadyBought ()
	{
        item.MarkAsBought();
	}

	private void SetupNotBought ()
	{
        item.MarkAsNotBought();
	}

	#endregion
	#region Public Methods
	#endregion
	
	#region Coroutines
	#endregion
}
