// Scene 1 "Splash": the language table, the asset-bundle cache and its "checking updates" screen, the ads
// placements, and the splash that starts the services and goes on to the map or the first level.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    static readonly string[] InterstitialPlacements = { "sessionStart", "preLevel", "sceneTransitions", "retry", "postLevel", "genericLocation", "moreApps" };

    static void BuildSplashScene()
    {
        B.New<Loc>("Loc").LanguageData = B.TextFile("Localization/LanguageData");
        B.New<AssetManager>("AssetManager").debugOptions = VerboseLogs();

        AdsManager ads = B.New<AdsManager>("AdsManager");
        ads.areInterstitialsEnabled = true;
        ads.interstitials = new List<AdsManager.InterstitialPlacement>();
        foreach (string placement in InterstitialPlacements)
            ads.interstitials.Add(new AdsManager.InterstitialPlacement { interstitialPlacement = placement, isEnabled = true });

        B.New<PreloadShaders>("PreloadShaders");

        GameObject ui = B.Go("Canvas");
        B.Image("Logo", ui.transform, "Logo");
        LoadingAssetbundlesScreen screen = B.New<LoadingAssetbundlesScreen>("LoadingAssetbundlesScreen", ui);
        screen.LoadingBar = B.Go("LoadingBar", screen.gameObject, typeof(Image));
        screen.LoadingBarFill = B.Image("LoadingBarFill", screen.LoadingBar.transform).gameObject;
        screen.LoadMessage = B.Tmp("LabelLoadMessage", screen.transform);

        B.New<SplashScreen>("SplashScreen");
    }

    static OpsDebugOptions VerboseLogs()
    {
        return new OpsDebugOptions { logMode = LogModeType.Verbose, logColor = Color.white };
    }
}
