/*
 * Renders currency amounts from the saved economy, either as one text label or as a row of loot
 * item slots. On enable it waits delay seconds. Then, if autoDetectChanges is set, it writes three
 * currencies back with their own values, draws the label once, and subscribes to onCurrencyChanged
 * so every later change redraws it. Disabling unsubscribes while the save manager still exists.
 * With autoDetectChanges on, zero amounts are shown too; with it off, only positive amounts
 * appear.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class EconomyUpdater : MonoBehaviour 
{	    
	public TextMeshProUGUI label;
	[SerializeField] private Currency[] currenciesToDisplay = null;

    [SerializeField] LootItem[] lootItems = null;

	[SerializeField] private string prefix = null;

	[SerializeField] bool autoDetectChanges = true;
    [SerializeField] bool showCurrencySymbol = true;

	public float delay = 0.1f;

	public void UpdateEconomy(PrefLikeDictionaryWithInts aEconomy)
	{        
		string lText = string.Empty;        

		foreach (Currency lCurrency in currenciesToDisplay)
        {            
			// Currencies are looked up by their enum name, and a missing key counts as 0.
			int lAmount = aEconomy.Get(lCurrency.ToString(), 0);

			if (autoDetectChanges || lAmount > 0)
			{						
                if (showCurrencySymbol)
                    lText += prefix + string.Format("{0} {1}", SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(lCurrency), lAmount);
                else
				    lText += prefix + lAmount.ToString();
			}
		}		

		label.text = lText;
	}

    public void UpdateEconomyFromLoot(PrefLikeDictionaryWithInts aEconomy)
    {
        // slot advances only for currencies that are shown, so the visible slots stay packed from
        // index 0. lootItems needs at least as many entries as the currencies that pass the
        // filter.
        int slot = 0;
        // deactive all panel items
        for (int i = 0; i < lootItems.Length; i++)
        {
            lootItems[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < currenciesToDisplay.Length; i++)
        {
            int lAmount = aEconomy.Get(currenciesToDisplay[i].ToString(), 0);

            if (autoDetectChanges || lAmount > 0)
            {
                // The format uses only {0}, so the icon text gets just the currency symbol; the
                // amount goes into its own text on the next line.
                lootItems[slot].icon.text = string.Format("{0}", SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(currenciesToDisplay[i]), lAmount);
                lootItems[slot].amount.text = lAmount.ToString();
                lootItems[slot].gameObject.SetActive(true);
                slot++;
            }
        }
    }

    void OnEnable()
	{        
		StartCoroutine("Delay");
	}

	private IEnumerator Delay()
	{       
		yield return new WaitForSeconds(delay);

		if (autoDetectChanges)
		{			
			SaveManager.Data.economy.Set(Currency.Butterflies, SaveManager.Data.economy.Get(Currency.Butterflies));
			SaveManager.Data.economy.Set(Currency.Ladybugs, SaveManager.Data.economy.Get(Currency.Ladybugs));
			SaveManager.Data.economy.Set(Currency.Stickers, SaveManager.Data.economy.Get(Currency.Stickers));

			UpdateEconomy(SaveManager.Data.economy.dic);
			// The handler is added only after the delay and only with autoDetectChanges; OnDisable
			// removes it.
			SaveManager.Data.economy.onCurrencyChanged += OnEconomyChanged;
		}
	}

	void OnDisable()
	{
		if (SaveManager.InstanceExists)
		{
			SaveManager.Data.economy.onCurrencyChanged -= OnEconomyChanged;
		}
	}

	private void OnEconomyChanged(Currency aCurrency, int aAmount)
	{
		UpdateEconomy(SaveManager.Data.economy.dic);
	}
}
