/*
 * Small in-game shop popup listing a few currency packs, with a way into the full shop. Activate
 * must run before its items are used, since it points each item's purchase callback at ExitShop
 * and then loads the item's data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IngameShopPanel : MonoBehaviour
{
    public List<MiniPanelItem> panels;
    public ShopController bigInGameShop;
    public Button buttonHackFix;
    void Awake()
    {
        // Runs once when this panel first wakes, so the full shop is filled before it can be
        // opened from here.
        bigInGameShop.PopulateOnlyGivenShopItems();
    }

    public void Activate()
    {
        Anl.LogShopEntered("1", "reviveShopPopUp", "hardCurrency", "game");
        foreach (MiniPanelItem item in panels)
        {
            // Assigned before Init so that a purchase made in this popup closes it.
            item.OnPurchased = this.ExitShop;
            item.Init();
        }
    }

    public void EnterBiggerShop()
    {
        Anl.LogShopEntered("1", "reviveShop", "hardCurrency", "game");
        gameObject.SetActive(false);
        bigInGameShop.gameObject.SetActive(true);
    }

    public void ExitShop()
    {
        gameObject.SetActive(false);
        // Hack: done to refresh layout if the shop is reentered
        buttonHackFix.enabled = false;
        buttonHackFix.enabled = true;
    }

}
