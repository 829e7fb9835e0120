// Scene 3's HUD: score and ladybugs (ScoreUpdater), powerup slots and the pause button (HUDPanel), the mission's
// progress and stars (ProgressMenu), the subscription magnets button and the chest slots that slide in on a pickup.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// view.parentMenuHud is assigned here, and GamePauseMenu, GameWinScreen and GameTutorial later
    /// search that object for the IconManager and the UseSubMagnetButton. This method therefore has
    /// to run before those builders, or those lookups would dereference a null HUD.
    /// </summary>
    static void GameHud(Transform canvas, GameController game, GameModel model, GameView view, Controller runner, PlayerScript player, PowerupController powerups)
    {
        GameObject hud = B.Inactive(B.Go("HUD", canvas)); // the game shows it when the runner's start sequence ends
        view.parentMenuHud = hud;

        // The model and the view both get this same ScoreUpdater instance, so score changes from
        // either side land on one set of labels. The runner is handed to it under the name
        // "controller".
        ScoreUpdater score = hud.AddComponent<ScoreUpdater>();
        score.labelScore = B.Tmp("LabelScore", hud.transform, "0");
        score.labelLadybugs = B.Tmp("LabelLadybugs", hud.transform, "0");
        score.labelScoreMultiplier = B.Tmp("LabelScoreMultiplier", hud.transform);
        score.higscoreHolder = B.Inactive(B.Go("HighScore", hud));
        score.labelHighScore = B.Tmp("LabelHighScore", score.higscoreHolder.transform);
        B.Set(score, "controller", runner);
        B.Set(model, "scoreUpdater", score);
        view.scoreUpdater = score;

        HUDPanel panel = hud.AddComponent<HUDPanel>();
        // Four slots named from i + 1, so i = 0 gives PowerupSlot1 and i = 3 gives PowerupSlot4.
        // Each slot holds an Icon image and a Time image, and the array goes to the panel as
        // "powerupUIs".
        PowerupUI[] slots = new PowerupUI[4];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = B.Inactive(B.New<PowerupUI>("PowerupSlot" + (i + 1), hud.transform));
            slots[i].powerUpIcon = B.Image("Icon", slots[i].transform);
            slots[i].progressBar = B.Image("Time", slots[i].transform);
        }
        // Program.Click finds buttons by GameObject name, so console input such as "click
        // ButtonPause" depends on the names given here.
        panel.pauseButton = GameButton("ButtonPause", hud.transform, "||", game.OnButtonPause);
        B.Set(panel, "powerupUIs", slots, "FlashObject", B.Inactive(B.Image("Flash", hud.transform).gameObject), "flashDuration", 0.2f);
        // The powerup controller reaches the HUD slots and the flash object only through this
        // reference.
        powerups.hudPanel = panel;

        // One IconManager serves the HUD's progress menu and, through a later lookup with
        // includeInactive true, the pause and win progress menus too.
        IconManager icons = B.New<IconManager>("IconManager", hud.transform);
        B.Set(view, "progressMenuHud", GameProgress("ProgressHud", hud.transform, icons));

        // The pieces below share the magnets object: a use button wired to UseSubMagnet, with its
        // count label, and the refill, ready and tutorial objects. GameTutorial assigns
        // popUpMessager later.
        UseSubMagnetButton magnets = B.New<UseSubMagnetButton>("SubscriptionMagnets", hud.transform);
        Button use = GameLocalizedButton("ButtonUseSubMagnet", magnets.transform, "MAIN_POWERUP_MAGNET", magnets.UseSubMagnet);
        magnets.availableMagnetsButton = B.Inactive(use.gameObject);
        magnets.magnetsCount = B.Tmp("LabelMagnetsCount", use.transform);
        magnets.unavailableMagnetsButton = B.Inactive(B.Go("MagnetsRefill", magnets.gameObject));
        magnets.magnetResetTimer = B.Tmp("LabelRefillTime", magnets.unavailableMagnetsButton.transform);
        magnets.readyMagnetObject = B.Inactive(B.Go("MagnetsReady", magnets.gameObject));
        magnets.tutorialPanel = B.Inactive(B.Go("MagnetsTutorial", magnets.gameObject));
        magnets.tutorialMessage = B.Tmp("LabelMagnetsTutorial", magnets.tutorialPanel.transform);
        magnets.player = player;
        magnets.gameModel = model;

        ChestCollectionHUD chests = B.New<ChestCollectionHUD>("ChestCollection", hud.transform);
        chests.chestsHolder = (RectTransform)B.Go("Chests", chests.gameObject).transform;
        chests.chests = new GameObject[4];
        chests.backgrounds = new GameObject[4];
        // backgrounds[i] and chests[i] sit in the same ChestSlot (i + 1), so an index names one
        // slot in both arrays.
        for (int i = 0; i < 4; i++)
        {
            Transform slot = B.Go("ChestSlot" + (i + 1), chests.chestsHolder).transform;
            chests.backgrounds[i] = B.Image("Empty", slot).gameObject;
            chests.chests[i] = B.Image("Chest", slot).gameObject;
        }
        chests.normalChest = B.Sprite("ChestNormal");
        chests.specialChest = B.Sprite("ChestSpecial");
        chests.xPositionOnHide = -300f;
        // Each chest pickup that the model raises through onChestPickup calls ShowChests on this
        // HUD.
        model.onChestPickup.AddPersistentListener(new UnityAction(chests.ShowChests));
    }

    /// <summary>Three goal stars, the goal icon and the progress bar.</summary>
    static ProgressMenu GameProgress(string name, Transform parent, IconManager icons)
    {
        // This method is called three times, for the HUD, the pause menu and the win screen. Each
        // call builds its own ProgressMenu under a different name, and all of them are given the
        // same IconManager.
        ProgressMenu progress = B.New<ProgressMenu>(name, parent);
        ProgressMenu.GoalStar[] stars = new ProgressMenu.GoalStar[3];
        for (int i = 0; i < stars.Length; i++)
        {
            GameObject star = B.Go("Star" + (i + 1), progress.gameObject);
            // starToPunch is the star's own transform, so the whole star with all its child images
            // moves together.
            stars[i] = new ProgressMenu.GoalStar
            {
                defaultStarImage = B.Image("StarEmpty", star.transform),
                starComplete = B.Inactive(B.Image("StarComplete", star.transform).gameObject),
                labelGoal = B.Tmp("LabelGoal", star.transform),
                effetc = B.Go("StarEffect", star),
                starToPunch = star.transform,
                chestReward = B.Inactive(B.Go("ChestReward", star)),
                crownIcon = B.Inactive(B.Go("Crown", star))
            };
        }
        GameObject goal = B.Go("Goal", progress.gameObject);
        GameObject bar = B.Go("ProgressBar", progress.gameObject);
        // The Slider and the Fill image hang under ProgressBar, while LabelProgress hangs directly
        // under the progress menu.
        B.Set(progress, "starsNShit", stars, "imageProgressGoal", B.Image("ImageGoal", goal.transform), "animateStars", true,
            "sliderProgress", B.New<Slider>("SliderProgress", bar.transform),
            "backgroundFillBar", bar, "fillBar", B.Image("Fill", bar.transform).gameObject, "labelCurrentProgress", B.Tmp("LabelProgress", progress.transform));
        progress.iconManager = icons;
        return progress;
    }
}
