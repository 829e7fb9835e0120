// The shop's prefabs (a shop row, a line of three small rows, a powerup upgrade row), the album's sticker templates,
// and what the rows load by the config's ids: the purchase handlers "IAPHandlers/<itemID>" and the powerups'
// "UpgradeHandlers/<id>", each with its sprite.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// Each path gets a builder delegate; the prefab objects are created inside those delegates,
    /// not during registration.
    /// </summary>
    static partial void RegisterShopPrefabs()
    {
        Resources.Register("Shop/PanelShopItem", () =>
        {
            PanelShopItem item = B.New<PanelShopItem>("PanelShopItem");
            item.imageItem = B.Image("ImageItem", item.transform);
            item.labelItemName = B.Tmp("LabelName", item.transform);
            item.labelDescription = B.Tmp("LabelDescription", item.transform);
            // The banner starts hidden, and its text label sits under it as a child.
            item.promotionalBanner = B.Inactive(B.Image("PromoBanner", item.transform));
            B.Tmp("Label", item.promotionalBanner.transform);
            item.checkMark = B.Inactive(B.Go("Bought", item.gameObject));
            item.buttonBuy = B.Button("ButtonBuy", item.transform);
            item.labelCost = B.Tmp("LabelCost", item.buttonBuy.transform);
            item.buttonBuyGolden = B.Inactive(B.Button("ButtonBuyGolden", item.transform));
            // The real-money price is on the row, not in ButtonBuyGolden: without a store price it reads "not available"
            // beside the switched-off ButtonBuy (BuyStuffForRealMoney.Setup).
            item.labelCostGolden = B.Tmp("LabelCostGolden", item.transform);
            return item.gameObject;
        });

        // The small rows go into the line's first child.
        Resources.Register("Shop/ShopItemLine", () =>
        {
            GameObject line = B.Go("ShopItemLine");
            B.Go("Items", line);
            return line;
        });

        Resources.Register("Shop/PanelShopUpgrade", () =>
        {
            PanelShopUpgrade upgrade = B.New<PanelShopUpgrade>("PanelShopUpgrade");
            upgrade.imagePowerup = B.Image("ImagePowerup", upgrade.transform);
            upgrade.labelName = B.Tmp("LabelName", upgrade.transform);
            upgrade.labelPowerupDescription = B.Tmp("LabelDescription", upgrade.transform);
            upgrade.buttonUpgrade = B.Button("ButtonUpgrade", upgrade.transform);
            upgrade.labelCost = B.Tmp("LabelCost", upgrade.buttonUpgrade.transform);
            upgrade.slider = B.New<DotsSlider>("Level", upgrade.transform);
            upgrade.slider.on = Color.green;
            upgrade.slider.off = Color.gray;
            // Four level dots, named Dot1 to Dot4 from i + 1, all created under the slider.
            upgrade.slider.dots = new Image[4];
            for (int i = 0; i < upgrade.slider.dots.Length; i++) upgrade.slider.dots[i] = B.Image("Dot" + (i + 1), upgrade.slider.transform);
            return upgrade.gameObject;
        });

        // A sticker as the album places it: its first child shows the picture's art.
        for (int i = 1; i <= 3; i++)
        {
            // The name is copied inside the loop so each delegate keeps its own value, from
            // Sticker1 to Sticker3. The for variable i is shared across iterations, so a delegate
            // that read it would see its final value, 4.
            string name = "Sticker" + i;
            Resources.Register("MainMenu/" + name, () =>
            {
                GameObject sticker = B.Go(name);
                B.Image("Image", sticker.transform);
                return sticker;
            });
        }

        // Registers IAPHandlers/ButterfliesForMoney1 through ButterfliesForMoney5, each rewarding
        // butterflies.
        for (int i = 1; i <= 5; i++)
            ShopHandler<BuyInGameCurrenctyForRealMoney>("ButterfliesForMoney" + i, h => h.currencyReward = Currency.Butterflies);
        // Three trades, LadybugsForButterflies1 to 3, that cost butterflies and reward ladybugs.
        for (int i = 1; i <= 3; i++)
            ShopHandler<BuyInGameCurrenctyForAnotherInGameCurrency>("LadybugsForButterflies" + i, h => { h.currencyCost = Currency.Butterflies; h.currencyReward = Currency.Ladybugs; });
        ShopHandler<BuyChestsForCurrency>("ChestNormal", h => { h.chestType = ChestType.Normal; h.currencyCost = Currency.Butterflies; });
        ShopHandler<BuyChestsForCurrency>("ChestSpecial", h => { h.chestType = ChestType.Special; h.currencyCost = Currency.Butterflies; });
        ShopHandler<BuyStickersForIngameCurrency>("StickersForButterflies", h => h.currencyCost = Currency.Butterflies);
        ShopHandler<BuyStickersForRealMoney>("StickersForMoney", h => h.stickerCount = 5);
        // An empty setup gives a handler with only its name and sprite.
        ShopHandler<RemoveAdsHandler>("RemoveAds", h => { });
        ShopHandler<RewAdForButterflies>("FreeButterflies", h => { });

        foreach (string powerup in new[] { "MAGNET", "SHIELD", "MULTIPLIER", "YOYO" })
        {
            string id = powerup;
            Resources.Register("UpgradeHandlers/" + id, () =>
            {
                // For example, MAGNET becomes an object named MAGNET at UpgradeHandlers/MAGNET,
                // with a sprite named PowerupMAGNET.
                UpgradeHandler handler = B.New<UpgradeHandler>(id);
                handler.itemSprite = B.Sprite("Powerup" + id);
                return handler.gameObject;
            });
        }
    }

    /// <summary>
    /// Registers the handler under IAPHandlers/ plus itemID, naming both the object and its sprite
    /// after the id. For ChestNormal, this gives the path IAPHandlers/ChestNormal with chestType
    /// Normal and a butterfly cost.
    /// </summary>
    static void ShopHandler<T>(string itemID, Action<T> setup) where T : TransactionHandler
    {
        Resources.Register("IAPHandlers/" + itemID, () =>
        {
            T handler = B.New<T>(itemID);
            handler.itemSprite = B.Sprite(itemID);
            // setup runs after the sprite is assigned, so a setup delegate can replace the sprite
            // along with any other field.
            setup(handler);
            return handler.gameObject;
        });
    }
}
