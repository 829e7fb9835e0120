/*
 * Base class for shop items paid with real money through the billing manager. Setup takes the
 * product ID from the first info token, prefixes it, and asks the billing manager for a price.
 * When a price is found, it shows the price, switches to the gold button and calls the subclass's
 * SetupIAP. Otherwise it disables the buy button. Buy starts the purchase; on success the
 * subclass's FinishTransactionSuccessfully runs and the game then saves locally, while the cancel
 * and failure callbacks do nothing.
 */
using System;
using TabTale;
using TabTale.Plugins.Ads;
using TabTale.Plugins.Billing;
using TabTale.Plugins.Billing.Abstract;

public abstract class BuyStuffForRealMoney : TransactionHandler
{
	#region Public properties
	#endregion
	
	#region Private properties
	protected decimal cost;
	protected string currency;
	private string id;

	#endregion
	
	#region Unity events
	#endregion
	
	#region Private Methods
	#endregion
	
	#region Public Methods
	protected abstract void FinishTransactionSuccessfully(PurchaseDetails pDet);
	protected abstract void SetupIAP();

	public override void Buy()
	{
        // Logs the full store ID, not the short config ID.
        Anl.LogEventForShopClick(GetIAPId(id),item.labelItemName.text,"IAP");
        PersistentSelfGeneratingSingleton<BillingManager>.Instance.PurchaseItem(GetIAPId(id), res =>
        {
	        FinishTransactionSuccessfully(res);
	        // The save runs after the subclass has granted its reward, so the grant is stored.
	        SaveManager.Instance.SaveLocally();
        }, () =>
        {
            //cancel
        }, () => {
            //failure				
        });
	}

	public override void Setup(PanelShopItem aItem)
	{
        base.Setup(aItem);

		string[] tmp = aItem.configInfo.itemInfo.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Only the first token is read here. Subclasses read any further tokens themselves.
		id = tmp[0];;

		

		// Fills cost and currency by ref. When this returns false, the button is disabled and
		// SetupIAP is never called.
		if (PersistentSelfGeneratingSingleton<BillingManager>.Instance.GetPriceAndCurrency (ref cost, ref currency, GetIAPId(id))) 
		{
			// A price of exactly 0 shows a localized text instead of a number.
			if (cost.Equals(0))
			{
				item.labelCostGolden.SetText (Loc.Get (229));
			}
			else
			{
				// Puts the currency string before the price, formatted with two decimals. For
				// example, "USD" and 1.5 give "USD1.50", with the current culture's decimal
				// separator.
				item.labelCostGolden.SetText (string.Format ("{0}{1}", currency,cost.ToString("0.00")));
			}

			item.UseGoldButton ();
			SetupIAP ();
		} 
		else
		{
			item.buttonBuy.interactable = false;
			item.labelCostGolden.SetText (Loc.Get (136));
		}


		// This check runs after the price branch, so the button stays disabled while billing is
		// not initialized, even when a price was found.
		if (!PersistentSelfGeneratingSingleton<BillingManager>.Instance.IsInitalized)
		{
			aItem.buttonBuy.interactable = false;	
		}
	}

	/// <summary>
	/// The store product ID is a fixed prefix followed by the config ID.
	/// </summary>
	public static String GetIAPId(String aID)
	{
		return "com.norsano.ladybug."+aID;
	}
	#endregion
	
	#region Coroutines
	#endregion
}
