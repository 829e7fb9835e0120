/*
 * Builds and navigates the shop UI. PopulateShop creates panels from the game config. The iap and
 * ladybug lists each get one large panel for their first item, followed by thin panels grouped
 * into row parents. Gifts get one panel per item, and one upgrade panel per powerup entry is kept
 * for later refreshes. PopulateOnlyGivenShopItems instead fills the butterflies view with only the
 * iaps whose ids appear in shopItems, in that array's order. Any panel whose Setup throws is
 * destroyed and logged, and the remaining items are still built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public RectTransform panelScrollViewPowerUps;
    public RectTransform panelScrollViewLadybugs;
    public RectTransform panelScrollViewButterflies;
    public RectTransform panelScrollViewGifts;
    public RectTransform panelScrollViewHeros;
    public GameObject prefabPanelShopItem;
    public GameObject prefabPanelUpgradeItem;
    public GameObject prefabRestorePurchases;

    public GameObject prefabThinItemParent;
    public GameObject prefabThinItem;

    public bool skipInitializationForGameplayScene = false;

    [SerializeField] ScrollRect scrollView;
    [SerializeField]
    float shopItemsHeight = 50f;

    [SerializeField]
    string[] shopItems;

    [SerializeField] GameObject upgradeReadyTag;

    [SerializeField] TabController tabController;

    List<PanelShopUpgrade> upgradePanels = new List<PanelShopUpgrade>();
    int sepCounter;

    void Awake()
    {	
        // When the flag is set, the tab controller's scroll holders are not set up from this
        // object's RectTransform.
        if (!skipInitializationForGameplayScene)
        {
            tabController.SetupScrollHolders(GetComponent<RectTransform>());
        }
    }

    public void ShowTab(int tabNo)
    {
        tabController.ShowTab(tabNo);
    }

    public void ScrollPosInit() //set the scroll panel on the pupup it must open 
    {        
        // && binds tighter than ||, so this reads as (tutorial not done and at instruction 4 and
        // at least level 3 unlocked) or (upgrade ready tag shown). Either case opens the powerups
        // tab; otherwise tab 0 opens.
        if (!SaveManager.Data.isMainMenuTutorialDone 
         && SaveManager.Data.lastTutorialInstruction == 4
         && SaveManager.Data.lastUnlockedLevel >= 3 ||
         (upgradeReadyTag != null && upgradeReadyTag.activeSelf))
        {
            ScrollToPowerups();
        }
        else
        {            
            // Unity's bool conversion is false for a missing or destroyed TabController.
            if (tabController)
            {
                tabController.ShowTab(0);
            }
        }
    }

    /// <summary>
    /// Tab indexes are fixed: 2 is used for the butterflies entry point, 1 for ladybugs, 4 for
    /// powerups and 0 as the default.
    /// </summary>
    public void ScrollToTop()
    {
        tabController.ShowTab(2);
    }

    public void ScrollToLadybugs()
    {
        tabController.ShowTab(1);
    }

    public void ScrollToPowerups()
    {
        tabController.ShowTab(4);
    }

    public void OpenShopToBF()
    {
        // MenuActivator must be on the same GameObject; the menu is activated before the tab is
        // chosen.
        GetComponent<MenuActivator>().Activate();
        ScrollToTop();
    }

    public void OpenShopToLB()
    {
        GetComponent<MenuActivator>().Activate();
        ScrollToLadybugs();
    }

    public void OnButtonUpgrade(PanelShopUpgrade aPanel)
    {
        aPanel.Upgrade();
    }

    public void OnButtonBuy(PanelShopItem aPanel)
    {
        aPanel.Buy();
    }

    public void PopulateOnlyGivenShopItems()
    {
        //Sort the shop as the ids in "shopItems" array order and exclude the rest of shop items in panelScrollViewButterflies panel

        List<GameConfig.ItemForSale> sortedList = new List<GameConfig.ItemForSale>();

        // The outer loop over shopItems sets the order. An id matching several iaps adds each of
        // them, an id listed twice adds its items twice, and ids with no match are dropped.
        foreach (string itemId in shopItems)
        {
            foreach (GameConfig.ItemForSale item in Constants.Config.shopData.iaps)
            {
                if (itemId == item.itemID)
                {
                    sortedList.Add(item);
                }
            }
        }

        foreach (GameConfig.ItemForSale item in sortedList)
        {
            PanelShopItem panel = null;

            try
            {
                panel = Instantiate(prefabPanelShopItem, panelScrollViewButterflies).GetComponent<PanelShopItem>();
                panel.Setup(OnButtonBuy, item); 
            }
            catch(System.Exception ex)
            {
                // Setup can throw after the panel was instantiated, so the half-built panel is
                // removed and only working entries remain.
                if (panel)
                {
                    Destroy(panel.gameObject);
                }

                Debug.LogWarningFormat("Invalid info for shop item {0}:\n{1}", item.itemID, ex.Message);
            }
        }
    }

    public void RefreshUpgradeItems()
    {
        // Only panels made by PopulateShop are in upgradePanels; calling this before PopulateShop
        // does nothing.
        foreach (PanelShopUpgrade upgradePanel in upgradePanels)
        {
            upgradePanel.UpdateInfo();
        }
    }

    public void PopulateShop()
    {
        // for the first panel in the first shop tab, we need to display a featured item. Fet's get the first item from the corresponding shop list and instantiate the first panel for it.
        PopulateListWithFirstFat(Constants.Config.shopData.iaps, panelScrollViewButterflies);
        PopulateListWithFirstFat(Constants.Config.shopData.ladybugs, panelScrollViewLadybugs);

        PopulateList(Constants.Config.shopData.gifts, panelScrollViewGifts);
        // The upgrade panels are kept in upgradePanels so that RefreshUpgradeItems can update them later.
        foreach (KeyValuePair<string, GameConfig.PowerupUpgrade> entry in Constants.Config.shopData.upgradeInfo)
        {
            PanelShopUpgrade panel = Instantiate(prefabPanelUpgradeItem, panelScrollViewPowerUps).GetComponent<PanelShopUpgrade>();            
            panel.Setup(OnButtonUpgrade, entry);
            upgradePanels.Add(panel);
        }
    }

    void PopulateList(List<GameConfig.ItemForSale> list, RectTransform scroll)
    {        
        foreach (GameConfig.ItemForSale item in list)
        {      
            PanelShopItem panel = null;

            try
            {
                panel = Instantiate(prefabPanelShopItem, scroll).GetComponent<PanelShopItem>();
                panel.Setup(OnButtonBuy, item);
            }
            catch (System.Exception ex)
            {
                if (panel)
                {
                    Destroy(panel.gameObject);
                }

                Debug.LogWarningFormat("Invalid info for shop item {0}:\n{1}", item.itemID, ex.Message);
            }
        }
    }

    void PopulateListWithFirstFat(List<GameConfig.ItemForSale> list, RectTransform scroll)
    {
        // The list is read at index 0 without a check, so it must be non-empty.
        GameConfig.ItemForSale firstItem = list[0];
        PanelShopItem panel = null;

        // create the first (fat) panel
        try
        {
            panel = Instantiate(prefabPanelShopItem, scroll).GetComponent<PanelShopItem>();
            panel.Setup(OnButtonBuy, firstItem);
        }
        catch (System.Exception ex)
        {
            if (panel)
            {
                Destroy(panel.gameObject);
            }

            Debug.LogWarningFormat("Invalid info for shop item {0}:\n{1}", firstItem.itemID, ex.Message);
        }

        // now thin panels, gtoup them into lines of 3 elements
        RectTransform lineToInstantiate = Instantiate(prefabThinItemParent, scroll).GetComponent<RectTransform>();

        // Thin items go into child 0 of the current row parent, and a new row is created after
        // indexes 3, 6, 9 and so on. With 7 items (thin indexes 1 to 6), the rows hold 1-3 and
        // 4-6, and the row created after index 6 stays empty.
        for (int i = 1; i < list.Count; i++)
        {
            GameConfig.ItemForSale item = list[i];
            panel = null;

            try
            {
                panel = Instantiate(prefabThinItem, lineToInstantiate.GetChild(0)).GetComponent<PanelShopItem>();
                panel.Setup(OnButtonBuy, item);

                // A new row is created only when Setup succeeded. If index 3 fails, indexes 4
                // onward still join the current row.
                if (i % 3 == 0)
                {
                    lineToInstantiate = Instantiate(prefabThinItemParent, scroll).GetComponent<RectTransform>();
                }
            }
            catch (System.Exception ex)
            {
                if (panel)
                {
                    Destroy(panel.gameObject);
                }

                Debug.LogWarningFormat("Invalid info for shop item {0}:\n{1}", item.itemID, ex.Message);
            }
        }
    }
}
