/*
 * Starter pack offer panel. Init finds the shop IAP entry named STARTER_PACK and parses its
 * space-separated info into a product suffix and three reward amounts, then fills in the labels
 * and, if billing is ready, the price. BillingInitReady fills in the price later using the
 * packName that Init stored. PurchasePack grants the parsed rewards when the purchase callback
 * fires.
 */
using TMPro;
using UnityEngine;

public class StarterPackPanel : MonoBehaviour
{
	private string packName;
	/// <summary>
	/// These defaults are overwritten by a successful Init.
	/// </summary>
	private int amountOfButterflies = 100, amountOfLadybugs = 10000, amountOfChests = 3;
	public TextMeshProUGUI butterflyAmount;
	public TextMeshProUGUI ladybugAmount;
	public TextMeshProUGUI chestsAmount;
	
	public TextMeshProUGUI packCost;
	
	public MainMenuController controller;
	
	private void OnEnable()
	{
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnBillingInitBroadcast += BillingInitReady;
	}

	private void OnDisable()
	{
		if (PersistentSelfGeneratingSingleton<BillingManager>.InstanceExists)
		{
			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnBillingInitBroadcast -= BillingInitReady;
		}
	}

	public bool Init()
	{
		GameConfig.ItemForSale starterPackIAP = null;
		
		foreach (var item in SingletonMonoPrefab<Constants>.Instance.config.shopData.iaps)
		{
			if (item.itemDisplayName == "STARTER_PACK")
			{
				starterPackIAP = item;
				break;
			}
		}

		if (starterPackIAP == null)
		{
			Debug.Log("== COULD NOT INITIALIZE STARTER PACK! ==");
			return false;
		}
		
		
		
		//get info from there
		try
		{
			// Expected layout: token 0 is the product suffix, then butterflies, ladybugs and
			// chests. Example: "pack 100 10000 3" gives 100, 10000 and 3, with a product id ending
			// in "pack".
			string[] rewardParts = starterPackIAP.itemInfo.Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
			
			amountOfButterflies = int.Parse(rewardParts[1]);
			butterflyAmount.text = amountOfButterflies.ToString();
			amountOfLadybugs = int.Parse(rewardParts[2]);
			ladybugAmount.text = amountOfLadybugs.ToString();
			amountOfChests = int.Parse(rewardParts[3]);
			chestsAmount.text = amountOfChests.ToString();

			this.packName = "com.norsano.ladybug."+ rewardParts[0];

			// These defaults are passed by reference and replaced when the billing manager finds
			// the product.
			decimal price = 1.99m;
			string currency = "$";
			if (PersistentSelfGeneratingSingleton<BillingManager>.Instance
				.IsInitalized) 
			{
				if (PersistentSelfGeneratingSingleton<BillingManager>.Instance
					.GetPriceAndCurrency(ref price, ref currency, this.packName))
				{
					packCost.SetText(currency + price);
				}
				else
				{
					packCost.SetText(Loc.Get(136));
				}
			}
		}
		catch (System.Exception e)
		{
			// A missing or non-numeric token ends up here. Labels for tokens parsed before the
			// failure keep their new values.
			Debug.Log("== COULD NOT INITIALIZE STARTER PACK! Caught exception: " + e.Message);
			return false;
		}
		return true;
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
		controller.CheckAndShowDailyRewardOrPromo();
	}
	
	public void PurchasePack()
	{
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.PurchaseItem(this.packName, (res) =>
		{
			SaveManager.Data.economy.Add(Currency.Butterflies, amountOfButterflies);
			SaveManager.Data.economy.Add(Currency.Ladybugs, amountOfLadybugs);
			for (int i = 0; i < amountOfChests; i++)
				SaveManager.Data.chestData.AddChestOverflow(ChestType.Special);

			// Ads are disabled for 7.0 units, in whatever unit DisableAds uses.
			PersistentSelfGeneratingSingleton<AdsManager>.Instance.DisableAds(7.0);
			
			SaveManager.Instance.SaveLocally();

			// Closing also asks the main menu controller to check for a daily reward or promo.
			this.ClosePanel();
		});
	}

	private void BillingInitReady()
	{
		decimal price = 1.99m;
		string currency = "$";
		if (PersistentSelfGeneratingSingleton<BillingManager>.Instance
			.GetPriceAndCurrency(ref price, ref currency, this.packName))
		{
			packCost.SetText(currency + price);
		}
		else
		{
			packCost.SetText(Loc.Get(136));
		}
	}
}
