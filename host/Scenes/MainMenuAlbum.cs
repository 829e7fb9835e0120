// Scene 2, the chest menu (four chest slots, one action button at a time, the 3D chest that opens with its loot)
// and the sticker album (a page per episode built from the page template, the pictures' sticker slots, the list of
// new stickers with where they came from).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    static void MenuChests(MenuParts m)
    {
        // The chest menu's component lives on the panel object.
        Transform panel = m.chests.transform;
        ChestRewardMenu chests = panel.gameObject.AddComponent<ChestRewardMenu>();
        // The menu is stored in m before anything else, so MenuStickers can hand it to the album
        // later.
        m.chestMenu = chests;
        m.view.panelChestReward = chests;
        chests.menuView = m.view;
        chests.buttonChest = m.buttonChests;
        MenuTicker("ChestTicker", panel, 1f, chests.OnTick);
        chests.spritesChest = new Sprite[4];
        GameObject opening = B.Inactive(B.Go("ChestOpening", panel));
        GameObject[] chests3D = new GameObject[4];
        // Each i from 0 to 3 is cast to ChestType, so the sprite and 3D chest names use the enum's
        // name for that value, and slot i of both arrays belongs to that chest type.
        for (int i = 0; i < 4; i++)
        {
            ChestType type = (ChestType)i;
            chests.spritesChest[i] = B.Sprite("Chest" + type);
            chests3D[i] = B.Inactive(B.Go("Chest3D" + type, opening));
        }
        Image[] slots = new Image[4];
        // Slots are numbered from 1 in their names, "ChestSlot1" to "ChestSlot4", though they are
        // stored at index 0 to 3.
        for (int i = 0; i < 4; i++) slots[i] = B.Image("ChestSlot" + (i + 1), panel);

        // Every action button starts inactive, in line with one action button at a time.
        Button start = B.Inactive(MenuButton("ButtonStartOpeningChest", panel, "Start opening", chests.OnButtonStartOpeningChest));
        Button get = B.Inactive(MenuButton("ButtonGetChestReward", panel, null, chests.OnButtonGetChestReward));
        MenuLocalized("Label", get.transform, "OPEN");
        Button openNow = B.Inactive(MenuButton("ButtonOpenNow", panel, "Open now", chests.OnButtonOpenNow));
        // The ad button is a child of "Open now", so it only shows while that button is active.
        Button rush = MenuButton("ButtonRushWithAd", openNow.transform, "Open with an ad", chests.OnButtonRushWithAd);
        // Ad impressions from this button carry the origin "RushChest".
        rush.gameObject.AddComponent<RVAdImpression>().rvOrigin = "RushChest";
        Button buyChests = B.Inactive(MenuButton("ButtonBuyChests", panel, "Get chests", chests.OnButtonBuyChests));
        Button close = MenuBackKey(m, MenuLocalizedButton("ButtonCloseChests", panel, "BACK", m.chests.Deactivate));

        EconomyUpdater loot = B.New<EconomyUpdater>("Loot", opening.transform);
        loot.label = B.Tmp("LabelLoot", loot.transform);
        // The three loot items start inactive and each has its own icon and amount labels.
        LootItem[] items = new LootItem[3];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = B.Inactive(B.New<LootItem>("LootItem" + (i + 1), loot.transform));
            items[i].icon = B.Tmp("Icon", items[i].transform);
            items[i].amount = B.Tmp("Amount", items[i].transform);
        }
        // There are three currencies to display, matching the three loot items.
        B.Set(loot, "currenciesToDisplay", new[] { Currency.Ladybugs, Currency.Butterflies, Currency.Stickers }, "lootItems", items, "autoDetectChanges", false);
        // The collect button also hides the opening object, so the 3D chest and its loot disappear
        // after collecting.
        MenuLocalizedButton("ButtonCollect", opening.transform, "COLLECT", chests.OnButtonCollect, () => opening.SetActive(false));

        B.Set(chests, "buttonBuyChestReward", openNow, "buttonBuyChests", buyChests, "buttonCloseChestMenu", close, "buttonOpenShop", m.buttonShop,
            "buttonGetChestReward", get, "buttonStartOpeningChest", start, "chestImages", slots, "chests3D", chests3D,
            "labelAvailableChests", B.Tmp("LabelAvailableChests", panel), "labelTimeRemaining", B.Tmp("LabelTimeRemaining", panel), "buttonExit", close,
            "parent3DChestOpenning", opening, "rewardText", loot, "audioSource", panel.gameObject.AddComponent<AudioSource>());
        // This reads the shop controller from m.view, so the view must already hold it when this
        // runs.
        B.Set(chests, "panelShop", B.Get(m.view, "shopController"));
    }

    static void MenuStickers(MenuParts m)
    {
        // The album, the screen selector and all their parts live on the album panel.
        Transform panel = m.album.transform;
        EpisodeStickerMenu album = panel.gameObject.AddComponent<EpisodeStickerMenu>();
        StickerScreenSelector selector = panel.gameObject.AddComponent<StickerScreenSelector>();
        Button close = MenuBackKey(m, MenuLocalizedButton("ButtonCloseStickers", panel, "BACK", m.album.Deactivate));
        GameObject badge = B.Inactive(B.Go("NewStickersBadge", panel));

        MenuActivator newStickers = B.Inactive(B.New<MenuActivator>("NewStickers", panel));
        RectTransform list = (RectTransform)B.Go("NewStickerList", newStickers.gameObject).transform;
        // The frame is an inactive template under the list that also serves as the FB-request
        // parent.
        FacebookGiftFrame frame = B.Inactive(B.New<FacebookGiftFrame>("NewStickerFrame", list));
        frame.imageFriend = B.Image("ImageFrom", frame.transform);
        frame.labelPlayerName = B.Tmp("LabelFrom", frame.transform);
        // The new sticker is pressed to open it.
        PanelOpenStickers opener = frame.gameObject.AddComponent<PanelOpenStickers>();
        opener.aniController = frame.gameObject.AddComponent<Animator>();
        // The sticker's parent is this button, so pressing the sticker calls the opener's
        // OnPressedSticker.
        frame.parentForSticker = (RectTransform)B.Button("ButtonOpenSticker", frame.transform, opener.OnPressedSticker).transform;

        PageFlipper book = B.Inactive(B.New<PageFlipper>("Book", panel));
        // OK tells the album the new stickers were seen, then hides the new-stickers panel.
        MenuLocalizedButton("ButtonOkNewStickers", newStickers.transform, "OK", album.OnClickOkSawNewStickers, newStickers.Deactivate);
        GameObject hint = B.Go("StickerHint", book.gameObject);
        B.Tmp("Label", hint.transform, "Open chests to find stickers");
        B.Set(book, "stickerMessage", hint, "useFlippingEffect", false);
        book.pageflip = book.gameObject.AddComponent<AudioSource>();
        RectTransform pages = (RectTransform)B.Go("Pages", book.gameObject).transform;

        // The page template (copied once per episode, then removed by the album).
        PicturesHolder page = B.New<PicturesHolder>("PageTemplate", pages);
        // The template sits 200 units below the pages' origin.
        page.transform.localPosition = new Vector3(0f, -200f, 0f);
        page.labelTitle = MenuLocalized("LabelTitle", page.transform, "EPISODE_TITLE_00");
        page.labelMultiplier = B.Tmp("LabelMultiplier", page.transform);
        page.labelAvailable = B.Tmp("LabelAvailable", page.transform);
        page.dotNumberer = B.New<DotsPageNumberer>("Dots", page.transform);
        // The numberer gets two dots and the sprite used for the active one.
        B.Set(page.dotNumberer, "allDots", new[] { B.Image("Dot1", page.dotNumberer.transform), B.Image("Dot2", page.dotNumberer.transform) },
            "activeDot", B.Sprite("ActiveDot"));
        page.panelForPictures = B.Go("Pictures", page.gameObject).transform;
        page.prefabImage = MenuPictureTemplate(page.panelForPictures);
        // The page's arrows call the book's simulated flips, and useFlippingEffect was set to
        // false above.
        page.prevButton = MenuButton("ButtonPreviousPage", page.transform, "<", book.SimulateFlipPrev).gameObject;
        page.nextButton = MenuButton("ButtonNextPage", page.transform, ">", book.SimulateFlipNext).gameObject;

        GameObject[] templates = new GameObject[3];
        // The three sticker templates are loaded as "MainMenu/Sticker1" to "Sticker3".
        for (int i = 0; i < 3; i++) templates[i] = B.Prefab("MainMenu/Sticker" + (i + 1));
        B.Set(album, "buttonExit", close, "buttonStickers", m.buttonStickers, "chestRewardMenu", m.chestMenu, "fromAnonymousFBUser", B.Sprite("AnonymousFriend"),
            "fromIAP", B.Sprite("FromShop"), "labelAvailableStickers", B.Tmp("LabelNewStickers", badge.transform), "panelNewStickers", newStickers,
            "panelPicturesParent", pages, "parentForAllStickers", (RectTransform)B.Inactive(B.Go("AllStickers", panel)).transform,
            "parentForFBRequests", list, "prefabFriendGiftFrame", frame.gameObject, "prefabPictureHolder", page.gameObject,
            "stickerTemplates", templates, "spriteChest", B.Sprite("Chest"), "pageFlipper", book);
        // The selector gets the new-stickers panel and the book.
        selector.newStickers = newStickers.gameObject;
        selector.stickerBook = book.gameObject;
    }

    /// <summary>A picture of the album: its image, and on it the slots of its stickers (three: the most a picture has).</summary>
    static GameObject MenuPictureTemplate(Transform parent)
    {
        GameObject picture = B.Go("PictureTemplate", parent);
        Image image = B.Image("Picture", picture.transform, "PictureFrame");
        // The sticker slots start inactive, so a picture shows none until they are activated.
        StickerMasks masks = B.Inactive(B.New<StickerMasks>("Stickers", image.transform));
        masks.masks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Each slot pairs a "Mask" object, kept in masks at the same index, with a
            // StickerHolder that has a hidden send button, a hidden count badge and a duplicate
            // holder.
            StickerHolder sticker = B.New<StickerHolder>("Sticker" + (i + 1), masks.transform);
            masks.masks[i] = B.Go("Mask", sticker.gameObject);
            sticker.buttonSendSticker = B.Inactive(MenuButton("ButtonSendSticker", sticker.transform, "Send to a friend"));
            GameObject count = B.Inactive(B.Go("CountBadge", sticker.gameObject));
            sticker.labelCount = B.Tmp("LabelCount", count.transform);
            sticker.duplicateHolder = B.Go("Duplicate", sticker.gameObject).transform;
        }
        return picture;
    }
}
