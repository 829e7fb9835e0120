// The shared loading screen (Resources "LoadingScreen") with its episode panel: five narrative pictures, the boss
// panel, the loading text and the play button that the game scene wires.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    static void RegisterLoadingScreenPrefab()
    {
        Resources.Register("LoadingScreen", () =>
        {
            LoadingScreen screen = B.New<LoadingScreen>("LoadingScreen");
            Image background = B.Image("LoadingBackground", screen.transform);
            // The fields are set by name, in name and value pairs, and the loading slider is
            // nested under the background.
            B.Set(screen, "backgroundImageTransform", background.transform, "sliderLoading", B.Image("SliderLoading", background.transform));
            TextMeshProUGUI loadingLabel = B.Tmp("LabelLoading", background.transform);
            // The scroll gets the "LOADING" key, three dot suffixes and the label it writes to.
            B.Set(loadingLabel.gameObject.AddComponent<LoadingScroll>(), "mainTextKey", "LOADING", "texts", new[] { ".", "..", "..." }, "text", loadingLabel);

            // The episode panel starts inactive, so the shared screen shows only the background
            // and loading widgets until the panel is turned on.
            LoadingScreenEpisodePanel panel = B.Inactive(B.New<LoadingScreenEpisodePanel>("EpisodePanel", background.transform));
            screen.episodePanel = panel;
            panel.labelTitle = B.Tmp("LabelEpisodeTitle", panel.transform);
            panel.labelMissionText = B.Tmp("LabelMissionText", panel.transform);
            // The play button stays hidden and localized under the "play" key; the game scene
            // wires it.
            panel.playButton = B.Inactive(B.Button("ButtonEpisodePlay", panel.transform));
            GameLocalized(panel.playButton.transform, "play");
            SimulatedLoading loading = B.New<SimulatedLoading>("LoadingText", panel.transform);
            loading.fillImage = B.Image("LoadingFill", loading.transform);
            panel.loadingText = loading.gameObject;

            GameObject regular = B.Go("RegularPanels", panel.gameObject);
            Image[] images = new Image[5];
            LayoutElement[] layouts = new LayoutElement[5];
            RectTransform[] rects = new RectTransform[5];
            // The three arrays are parallel: index i in each one refers to LevelImage(i+1).
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = B.Image("LevelImage" + (i + 1), regular.transform, "LevelImage");
                layouts[i] = images[i].gameObject.AddComponent<LayoutElement>();
                // This cast cannot fail, because a uGUI Image requires a RectTransform.
                rects[i] = (RectTransform)images[i].transform;
            }
            // The boss fight panel starts inactive next to the regular panels, which hold the five
            // pictures.
            B.Set(panel, "levelImages", images, "layouts", layouts, "rects", rects, "regularPanels", regular,
                "bossFightPanel", B.Inactive(B.Go("BossFightPanel", panel.gameObject)));
            return screen.gameObject;
        });
    }
}
