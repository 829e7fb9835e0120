// Scene 2, the settings: music, sound and notification toggles, the languages, replay tutorial, more games, the
// links, restore purchases, the privacy menu, the Facebook panel, the cheat menu (its button shows only in a debug
// build) and the exit confirmation of the back key.
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// Builds the settings panel held in m.settings by adding SettingsPanel and Links components to
    /// it and binding its toggles and buttons to MainMenuController, SettingsPanel and Links
    /// handlers. It then builds the privacy, social and cheat sub-panels and fills
    /// exit.confirmExitAppPanel with the quit prompt.
    /// </summary>
    static void MenuSettings(MenuParts m, ExitGame exit)
    {
        Transform panel = m.settings.transform;
        SettingsPanel settings = panel.gameObject.AddComponent<SettingsPanel>();
        Links links = panel.gameObject.AddComponent<Links>();
        MainMenuController controller = m.controller;
        MenuLocalized("LabelSettings", panel, "SETTINGS");
        // Each toggle is kept on m.view, and its label is created under the toggle's own transform
        // rather than under the panel.
        m.view.music = MenuToggle("ToggleMusic", panel, controller.OnToggleMusic);
        MenuLocalized("Label", m.view.music.transform, "MUSIC");
        m.view.sound = MenuToggle("ToggleSound", panel, controller.OnToggleSound);
        MenuLocalized("Label", m.view.sound.transform, "SOUND");
        m.view.localNotifications = MenuToggle("ToggleNotifications", panel, controller.OnToggleLocalNotifications);
        MenuLocalized("Label", m.view.localNotifications.transform, "NOTIFICATIONS");
        MenuLocalized("LabelLanguage", panel, "LANGUAGE");
        // Only these two languages get a button. Each button's name and text come from the enum
        // name, so English gives "ButtonLanguageEnglish" with the untranslated text "English".
        foreach (SystemLanguage language in new[] { SystemLanguage.English, SystemLanguage.Spanish })
        {
            LanguageButton button = MenuButton("ButtonLanguage" + language, panel, language.ToString()).gameObject.AddComponent<LanguageButton>();
            // The language is stored on the button because the click handler passes the button
            // itself, not the enum value, to controller.OnButtonLanguage.
            button.language = language;
            // The lambda captures the per-iteration foreach variable, so each button reports
            // itself rather than the last one built.
            MenuOnClick(button.GetComponent<Button>(), () => controller.OnButtonLanguage(button));
        }
        MenuButton("ButtonReplayTutorial", panel, "Replay tutorial", settings.StartTutorial);
        MenuButton("ButtonMoreGames", panel, "More games", settings.OnButtonMoreGames);
        // The website address goes through the controller's link handler, while privacy policy and
        // terms go through the Links component added above.
        MenuButton("ButtonWebsite", panel, "Our website", () => controller.OnButtonLink("https://studio.example/"));
        MenuLocalizedButton("ButtonPrivacyPolicy", panel, "PRIVACY_POLICY", links.GoToPrivacyPolicy);
        MenuButton("ButtonTermsOfUse", panel, "Terms of use", links.GoToTermsOfUse);
        MenuLocalizedButton("ButtonRestorePurchases", panel, "RESTORE_PURCHASES", controller.OnButtonRestorePurchases);
        Button facebook = MenuButton("ButtonFacebook", panel, "Facebook", controller.OnFacebookPressed);

        // The CheatController has to exist before the cheats button, because that button's click
        // is bound to cheats.OnDoubleTappedCheatMenu.
        CheatController cheats = B.New<CheatController>("Cheats", m.ui);
        Button cheatsButton = B.Inactive(MenuButton("ButtonCheats", panel, "Cheats", cheats.OnDoubleTappedCheatMenu));
        B.Set(settings, "FacebookButton", (RectTransform)facebook.transform, "CheatsButton", (RectTransform)cheatsButton.transform);
        // The close button only deactivates m.settings. The ButtonListenToKey it carries is given
        // its blocking objects further down.
        Button close = MenuBackKey(m, MenuLocalizedButton("ButtonCloseSettings", panel, "BACK", m.settings.Deactivate));

        // The privacy and social panels are built after the close button so that the objects they
        // return can be listed in its listener's blockPollingIfAnyObjectsAreActive field.
        GameObject privacy = MenuPrivacy(panel);
        GameObject facebookHolder = MenuFacebook(m);
        // The privacy entry here is the PrivacySettings object that MenuPrivacy returns, not the
        // PrivacyMenu component's own object.
        B.Set(close.GetComponent<ButtonListenToKey>(), "blockPollingIfAnyObjectsAreActive", new[] { privacy, facebookHolder });
        MenuCheats(m, cheats);

        // The exit prompt is placed under m.ui rather than under the settings panel, and is filled
        // with a label and two buttons.
        exit.confirmExitAppPanel = B.Inactive(B.Go("ExitPanel", m.ui));
        B.Tmp("Label", exit.confirmExitAppPanel.transform, "Leave the game?");
        MenuLocalizedButton("ButtonConfirmExit", exit.confirmExitAppPanel.transform, "YES", exit.QuitApp);
        // NO only hides the prompt, while YES calls exit.QuitApp.
        MenuBackKey(m, MenuLocalizedButton("ButtonCancelExit", exit.confirmExitAppPanel.transform, "NO", () => exit.confirmExitAppPanel.SetActive(false)));
    }

    /// <summary>
    /// Builds a PrivacyMenu under the settings transform and returns its PrivacySettings child.
    /// </summary>
    static GameObject MenuPrivacy(Transform settings)
    {
        PrivacyMenu privacy = B.New<PrivacyMenu>("PrivacyMenu", settings);
        // The hierarchy is PrivacyMenu, then PrivacySettings, then ConfirmForgetMe and
        // TogglePrivacy. TermsNEA sits beside PrivacySettings directly under PrivacyMenu.
        GameObject parent = B.Inactive(B.Go("PrivacySettings", privacy.gameObject));
        GameObject confirm = B.Inactive(B.Go("ConfirmForgetMe", parent));
        BetterToggle toggle = B.New<BetterToggle>("TogglePrivacy", parent.transform);
        B.Tmp("Label", toggle.transform, "Personalised ads");
        // The On and Off buttons both live under the toggle, and Off is the one wrapped in
        // B.Inactive.
        B.Set(toggle, "buttonOn", MenuButton("ButtonPrivacyOn", toggle.transform, "On"), "buttonOff", B.Inactive(MenuButton("ButtonPrivacyOff", toggle.transform, "Off")));
        GameObject termsNea = B.Go("TermsNEA", privacy.gameObject);
        // The entry button is placed on PrivacyMenu itself, outside PrivacySettings. No click
        // handler is passed for any of these buttons here.
        B.Set(privacy, "buttonPrivacySettings", MenuLocalizedButton("ButtonPrivacySettings", privacy.transform, "PRIVACY_SETTINGS"),
            "parentPrivacySettings", parent, "parentConfirm", confirm, "togglePrivacy", toggle, "PPText", B.Tmp("LabelPrivacy", parent.transform),
            "buttonForgetMe", MenuButton("ButtonForgetMe", parent.transform, "Forget me"),
            "buttonPrivacyPolicy", MenuLocalizedButton("ButtonPrivacyPolicyPrivacy", parent.transform, "PRIVACY_POLICY"),
            "buttonTermsOfUse", MenuButton("ButtonTermsOfUsePrivacy", parent.transform, "Terms of use"),
            "buttonExit", MenuLocalizedButton("ButtonClosePrivacy", parent.transform, "BACK"),
            "buttonConfirm", MenuButton("ButtonConfirmForgetMe", confirm.transform, "Yes, forget me"),
            "buttonCancel", MenuButton("ButtonCancelForgetMe", confirm.transform, "Cancel"),
            "buttonTermsOfUseNEA", MenuButton("ButtonTermsOfUseNEA", termsNea.transform, "Terms of use"));
        return parent;
    }

    /// <summary>
    /// Creates the FacebookPanel under m.ui, records it in m.view.fbPanel, and returns its holder,
    /// which is also added to m.exitBlockers.
    /// </summary>
    static GameObject MenuFacebook(MenuParts m)
    {
        FacebookPanel facebook = B.New<FacebookPanel>("FacebookPanel", m.ui);
        m.view.fbPanel = facebook;
        GameObject holder = B.Inactive(B.Go("FacebookHolder", facebook.gameObject, typeof(Animator)));
        m.exitBlockers.Add(holder);
        // The friends list is a VerticalLayoutGroup object under the holder and is handed to the
        // panel as panelScrollViewFriends.
        RectTransform friends = (RectTransform)B.Go("Friends", holder, typeof(VerticalLayoutGroup)).transform;
        B.Set(facebook, "holderObj", holder, "fbLoginButton", B.Inactive(MenuButton("ButtonFacebookLogin", holder.transform, "Log in with Facebook")),
            "loadingIndicator", B.Inactive(B.Go("Loading", holder)), "panelScrollViewFriends", friends,
            "sharePanel", (RectTransform)B.Go("SharePanel", holder).transform);
        // The share button's parent is the sharePanel read back from the component, so this line
        // has to follow the assignment that sets it.
        MenuButton("ButtonShareFacebook", B.Get(facebook, "sharePanel") as Transform, "Share", facebook.ShareToFacebook);
        // The back button on the holder calls m.controller.OnFacebookBack.
        MenuBackKey(m, MenuLocalizedButton("ButtonFacebookBack", holder.transform, "BACK", m.controller.OnFacebookBack));
        return holder;
    }

    /// <summary>
    /// Builds the cheat panel under m.ui, adds it to m.exitBlockers, and gives it to cheats as
    /// panelCheatMenu, then adds one button per cheat handler.
    /// </summary>
    static void MenuCheats(MenuParts m, CheatController cheats)
    {
        CheatPanel panel = B.Inactive(B.New<CheatPanel>("CheatPanel", m.ui));
        m.exitBlockers.Add(panel.gameObject);
        // The three info labels are assigned directly as public fields of CheatPanel.
        panel.ageText = B.Tmp("LabelAge", panel.transform);
        panel.adsCountdownText = B.Tmp("LabelAds", panel.transform);
        panel.loadedConfig = B.Tmp("LabelConfig", panel.transform);
        B.Set(cheats, "panelCheatMenu", panel.gameObject);
        Transform t = panel.transform;
        MenuButton("ButtonClearSaveData", t, "Clear save", cheats.OnButtonClearAllSaveData);
        // Five is passed as the level count to OnUnlockLeveXl.
        MenuButton("ButtonUnlockLevels5", t, "Unlock 5 levels", () => cheats.OnUnlockLeveXl(5));
        MenuButton("ButtonUnlockAllLevels", t, "Unlock all levels", cheats.OnButtonUnlockAllLevels);
        MenuButton("ButtonCheatSubscribe", t, "Subscribe 5 days", cheats.OnButtonSubscribe);
        MenuButton("ButtonAddButterflies", t, "+1000 butterflies", cheats.OnAddABillionButterflies);
        MenuButton("ButtonToggleAds", t, "Toggle ads", cheats.ToggleAds);
        MenuButton("ButtonReEnableAds", t, "Re-enable ads", cheats.ReEnableAds);
        MenuButton("ButtonResetStarterPack", t, "Reset starter pack", cheats.ResetStarterPack);
        // Closing goes through cheats.OnButtonCloseCheatMenu rather than deactivating the panel
        // directly.
        MenuBackKey(m, MenuLocalizedButton("ButtonCloseCheats", t, "CLOSE", cheats.OnButtonCloseCheatMenu));
    }
}
