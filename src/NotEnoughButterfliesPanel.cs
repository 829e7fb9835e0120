/*
 * Offers the smallest currency pack that covers what the player is missing. ShowBFPack searches
 * real-money butterfly packs and ShowLBPack searches ladybug packs bought with butterflies. Each
 * fills the labels, stores the product id and reward (plus the butterfly cost for ladybugs) and
 * sets which currency OnBuy will add. OnBuy then either runs a store purchase or swaps butterflies
 * for ladybugs locally, saves, and closes the panel through the exit button's listeners.
 * ShowMorePackages closes the panel and opens the shop for the same currency.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class NotEnoughButterfliesPanel : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI   labelButterfliesNeeded;
	[SerializeField] private TextMeshProUGUI   labelBuyButton;
	[SerializeField] private TextMeshProUGUI   labelButterflyPackageName;
	[SerializeField] private TextMeshProUGUI   labelButterflyRewardAmount;
	[SerializeField] private UnityEngine.UI.Button      buttonBuy;
	[SerializeField] private UnityEngine.UI.Button      buttonExit;
	[SerializeField] private UnityEngine.UI.Button      buttonShowMorePackages;
	[SerializeField] private Image             imageButterflyPack;
	[SerializeField] private Image             imageCharacterToUnlock;

	private CharacterSelector charSelector;
	private string id;
	private int    reward;
	/// <summary>
	/// Butterfly price of the chosen ladybug pack; OnEnable sets it to 9999 and ShowLBPack
	/// overwrites it when a pack is found.
	/// </summary>
	private int    cost = -1;
	private Currency currencyToAdd;

	private GameConfig.ItemForSale bestPack;

	private void Awake()
	{
		buttonBuy.onClick.AddListener(OnBuy);
		buttonShowMorePackages.onClick.AddListener(ShowMorePackages);
	}

	void OnEnable()
	{
		bestPack = null;
		cost     = 9999;
	}

	private void ShowMorePackages()
	{
		// Runs the exit button's listeners, just as a tap on it would.
		buttonExit.onClick.Invoke();
		charSelector.NavigateToShop(currencyToAdd);
	}

	public void ShowBFPack(int aCost, Sprite aCharacterToUnlock, CharacterSelector aCharSelector)
	{
		currencyToAdd = Currency.Butterflies;
		charSelector  = aCharSelector;
		// Shortfall in butterflies; e.g. a cost of 120 with 80 owned gives 40.
		int difference = aCost - SaveManager.Data.economy.Get(Currency.Butterflies);

		labelButterfliesNeeded.text = Loc.Get(205, difference, Constants.Instance.GetCurrencySymbol(Currency.Butterflies));

		imageCharacterToUnlock.sprite = aCharacterToUnlock;

		// Starting at Int32.MaxValue lets the first covering pack win; a later pack replaces it
		// only if it is smaller.
		int                  bestPackageAmount = Int32.MaxValue;
		GameConfig.ItemForSale  bestPack     = null;
		foreach (var item in Constants.Config.shopData.iaps)
		{
			// Butterfly packs are the shop items whose id contains this text; their itemInfo is
			// space-separated, with the product key first and the butterfly amount second.
			if (item.itemID.Contains("ButterfliesForMoney"))
			{
				var parameters = item.itemInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				var packAmount   = Int32.Parse(parameters[1]);
				// Keeps the smallest pack at least as large as the shortfall: with a shortfall of
				// 40 and packs of 25, 50 and 100, 25 is skipped and 50 beats 100. If no pack is
				// large enough, nothing is chosen and the buy button stays disabled.
				if (packAmount >= difference && bestPackageAmount > packAmount)
				{
					bestPackageAmount = packAmount;
					bestPack        = item;
				}
			}
		}

		if (bestPack != null)
			imageButterflyPack.sprite = Resources.Load<BuyStuffForRealMoney>("IAPHandlers/" + bestPack.itemID).itemSprite;

		decimal price           = 0;
		string  localizedString = null;
		// The button is enabled only after the store returns a price, so a pack without price data
		// cannot be bought here.
		buttonBuy.interactable = false;

		if (bestPack != null)
		{
			var parameters = bestPack.itemInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			var productId = BuyStuffForRealMoney.GetIAPId(parameters[0]);
			reward = Int32.Parse(parameters[1]);

			// GetPriceAndCurrency fills price and the currency text through its ref parameters and
			// returns whether it managed to.
			if (BillingManager.Instance.GetPriceAndCurrency(ref price, ref localizedString, productId))
			{
				// Shows the currency text followed by the price with two decimals, so a price of
				// 1.5 appears as 1.50.
				labelBuyButton.SetText(string.Format("{0}{1}", localizedString, price.ToString("0.00")));

				labelButterflyRewardAmount.text = reward + Constants.Instance.GetCurrencySymbol(Currency.Butterflies);
				labelButterflyPackageName.text  = Loc.Get(bestPack.itemDisplayName);

				// OnBuy passes this id to the purchase and analytics calls.
				id                     = productId;
				buttonBuy.interactable = true;
			}
		}
	}

	public void ShowLBPack(int aCost, Sprite aCharacterToUnlock, CharacterSelector aCharSelector)
	{
		currencyToAdd = Currency.Ladybugs;
		charSelector  = aCharSelector;
		int difference = aCost - SaveManager.Data.economy.Get(Currency.Ladybugs);

		labelButterfliesNeeded.text = Loc.Get(205, difference, Constants.Instance.GetCurrencySymbol(Currency.Ladybugs));

		imageCharacterToUnlock.sprite = aCharacterToUnlock;

		int bestPackageAmount = Int32.MaxValue;
		// Ladybug packs carry three space-separated fields: product key, butterfly cost and
		// ladybug amount, e.g. "key 50 10" trades 50 butterflies for 10 ladybugs.
		foreach (var item in Constants.Config.shopData.ladybugs)
		{
			var parameters         = item.itemInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var packAmount           = Int32.Parse(parameters[2]);
			// Same smallest-covering-pack rule as ShowBFPack, applied to the ladybug amount in the
			// third field.
			if (packAmount >= difference && bestPackageAmount > packAmount)
			{
				bestPackageAmount = packAmount;
				bestPack        = item;
			}
		}

		if (bestPack != null)
			imageButterflyPack.sprite = Resources.Load<BuyInGameCurrenctyForAnotherInGameCurrency>("IAPHandlers/" + bestPack.itemID).itemSprite;

		if (bestPack != null)
		{
			var parameters = bestPack.itemInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			var productId = BuyStuffForRealMoney.GetIAPId(parameters[0]);
			reward = Int32.Parse(parameters[2]);
			cost   = Int32.Parse(parameters[1]);

			// The price is an in-game butterfly cost, so the label pairs it with the butterfly
			// symbol rather than a store price.
			labelBuyButton.SetText(string.Format("{0}{1}", cost, Constants.Instance.GetCurrencySymbol(Currency.Butterflies)));

			labelButterflyRewardAmount.text = reward + Constants.Instance.GetCurrencySymbol(Currency.Ladybugs);
			labelButterflyPackageName.text  = Loc.Get(bestPack.itemDisplayName);

			id = productId;
			buttonBuy.interactable = true;
		}
	}

	private void OnBuy()
	{
		// Logged before the outcome is known, so it records the tap, not a completed purchase.
		Anl.LogEventForShopClick(id, labelButterflyPackageName.text, "IAP");

		if (currencyToAdd == Currency.Butterflies)
		{
			// Only the first of the three callbacks adds the reward and saves; every callback
			// closes the panel after WaitToClose's two-second pause.
			BillingManager.Instance.PurchaseItem(id,
				(res) =>
				{
					SaveManager.Data.economy.Add(currencyToAdd, reward);
					SaveManager.Instance.SaveLocally();
					StartCoroutine(WaitToClose());
				},
				() =>
				{
					StartCoroutine(WaitToClose());
				},
				() =>
				{
					StartCoroutine(WaitToClose());
				}
			);
		}
		else if (currencyToAdd == Currency.Ladybugs)
		{
			// Too few butterflies for the swap: close this panel and send the player to the
			// butterfly shop instead.
			if (cost > SaveManager.Data.economy.Get(Currency.Butterflies))
			{
				buttonExit.onClick.Invoke();
				charSelector.NavigateToShop(Currency.Butterflies);
			}
			else
			{
				// Adds the ladybugs and removes the butterfly cost as two separate changes, then
				// saves once; e.g. 60 butterflies and a cost of 50 leave 10.
				SaveManager.Data.economy.Add(currencyToAdd, reward);
				SaveManager.Data.economy.Add(Currency.Butterflies, -cost);
				SaveManager.Instance.SaveLocally();
				buttonExit.onClick.Invoke();
			}
		}
	}

	private IEnumerator WaitToClose()
	{
		// The wait runs as a coroutine on this component, so the panel's GameObject has to stay
		// active until it ends for the close to happen.
		yield return new WaitForSeconds(2);
		buttonExit.onClick.Invoke();
	}
}
