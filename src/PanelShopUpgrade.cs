/*
 * Shop row that raises one powerup by one level in exchange for Ladybugs. Setup keeps the id and
 * config from the given pair, spawns the matching handler prefab from UpgradeHandlers (here used
 * only for its sprite), wires the button and fills in the labels. Upgrade prices the next level
 * from pricePerLevel, or makes it free when no first upgrade has been chosen yet. It then raises
 * the level, deducts the cost, saves and logs analytics, or opens tab 1 when Ladybugs are short.
 * UpdateInfo redraws the name, sprite, level dots and cost, and runs again after upgrades and
 * language changes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelShopUpgrade : MonoBehaviour
{
    public Button buttonUpgrade;
    public GameConfig.PowerupUpgrade configInfo;
    public Image imagePowerup;
    public TextMeshProUGUI labelCost;
    public TextMeshProUGUI labelName;
    public TextMeshProUGUI labelPowerupDescription;
    public DotsSlider slider;

    private TransactionHandler handler;
    private string id;

    public void Setup(UnityAction<PanelShopUpgrade> actionOnClickUpgrade, KeyValuePair<string, GameConfig.PowerupUpgrade> pair)
    {
        configInfo = pair.Value;
        id = pair.Key;
        handler = (Instantiate(Resources.Load("UpgradeHandlers/" + id), this.transform) as GameObject).GetComponent<TransactionHandler>();
        buttonUpgrade.onClick.AddListener(() => {
            actionOnClickUpgrade.Invoke(this);
        });
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        Loc.Instance.onLanguageChanged += OnLanguageChanged;
        UpdateInfo();
    }

    public void Upgrade()
    {
        int currentLevel = SaveManager.Data.GetPowerupLevel(id);
        Anl.LogEventForShopClick("Upgrade_" + id + "_" + currentLevel.ToString(), "Upgrade_" + id, "Upgrade");
        int cost;
        // The hasSelectedFirstUpgrade flag is shared by every powerup, so only one upgrade in the
        // whole shop is free.
        if (SaveManager.Data.hasSelectedFirstUpgrade)
        {
            // Levels index pricePerLevel starting from one: at level 2 the next upgrade costs
            // pricePerLevel[1], so the saved level must be at least 1 here.
            cost = configInfo.pricePerLevel[currentLevel - 1];
        }
        else
        {
            cost = 0;
            // The flag is set and the shop's upgrade rows are refreshed so that every row switches
            // from the free label to its real price.
            SaveManager.Data.hasSelectedFirstUpgrade = true;
            GetComponentInParent<ShopController>().RefreshUpgradeItems();
        }
        if (cost <= SaveManager.Data.economy.Get(Currency.Ladybugs))
        {
            // The level is raised and the cost deducted before UpdateInfo, so the redrawn label
            // and slider show the new level; the local save follows.
            SaveManager.Data.SetPowerupLevel(id, currentLevel + 1);
            SaveManager.Data.economy.Add(Currency.Ladybugs, -cost);
            UpdateInfo();

            SaveManager.Instance.SaveLocally();

            var itemValues = new Dictionary<string, object>();
            var itemEvent = new Dictionary<string, object>();
            var item = new Dictionary<string, object>();
            item.Add("itemAmount", 1);
            item.Add("itemName", id);
            item.Add("itemType", "Upgrade");
            itemEvent.Add("item", item);
            var itemsEvents = new object[] { itemEvent };
            itemValues.Add("items", itemsEvents);

            var currType = "GRIND";
            var gameValues = new Dictionary<string, object>();
            var spendEvent = new Dictionary<string, object>();
            var virtualCurrency = new Dictionary<string, object>();
            virtualCurrency.Add("virtualCurrencyAmount", cost);
            virtualCurrency.Add("virtualCurrencyName", "Ladybugs");
            virtualCurrency.Add("virtualCurrencyType", currType);
            spendEvent.Add("virtualCurrency", virtualCurrency);
            var spendEvents = new object[] { spendEvent };
            gameValues.Add("virtualCurrencies", spendEvents);
            Anl.LogTransactionDict("Upgrade_" + id, itemValues, gameValues);

            // Reports the level change as the old level and the new level, which is always one
            // higher.
            Anl.LogSkillUpgraded(id, id, currentLevel, currentLevel + 1);
        } else
        {
            GetComponentInParent<ShopController>().ShowTab(1);
        }
    }

    private void OnDestroy()
    {
        if (Loc.InstanceExists)
        {
            Loc.Instance.onLanguageChanged -= OnLanguageChanged;
        }
    }

    private void OnLanguageChanged(string aPrevLanguage)
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        labelName.text = Loc.Get("MAIN_POWERUP_" + id);
        labelPowerupDescription.text = Loc.Get(50);

        int currentLevel = SaveManager.Data.GetPowerupLevel(id);

        imagePowerup.sprite = handler.itemSprite;
        // The button stays enabled while a price exists for the current level and secondsPerLevel
        // has an entry past it; with 5 prices and 6 seconds entries, levels 1 to 5 can upgrade and
        // level 6 cannot.
        buttonUpgrade.interactable = currentLevel <= configInfo.pricePerLevel.Count && currentLevel < configInfo.secondsPerLevel.Count;
        // The slider is zero-based, so level 1 sets 0 and level 3 sets 2.
        slider.Set(currentLevel - 1);
        if (buttonUpgrade.interactable)
        {
            // Before the first free upgrade is chosen, the cost label shows a localized text
            // instead of a price.
            if (SaveManager.Data.hasSelectedFirstUpgrade)
            {
                labelCost.SetText(configInfo.pricePerLevel[currentLevel - 1] + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(Currency.Ladybugs));
            }
            else
            {
                labelCost.SetText(Loc.Get(126));
            }
            
        }
        else
        {
            labelCost.SetText(Loc.Get(43));
        }
    }
}
