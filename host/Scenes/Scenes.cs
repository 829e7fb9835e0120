// The build settings: the project's layers and the scene list, one builder per scene.
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Start
{
    static partial void RegisterScenes()
    {
        // Only layers 8 to 13 are named here.
        LayerMask.Layers[8] = "UI 3D";
        LayerMask.Layers[9] = "Sidekick";
        LayerMask.Layers[10] = "Ground";
        LayerMask.Layers[11] = "Obstacle";
        LayerMask.Layers[12] = "AlternateLight";
        LayerMask.Layers[13] = "MapPins";

        // The index passed to RegisterScene is the scene's build index, and scenes 4 and 5 share
        // one builder that differs only by time of day.
        Engine.RegisterScene(0, "Init", BuildInitScene);
        Engine.RegisterScene(1, "Splash", BuildSplashScene);
        Engine.RegisterScene(2, "MainMenu", BuildMainMenuScene);
        Engine.RegisterScene(3, "Game", BuildGameScene);
        Engine.RegisterScene(4, "City", () => BuildLevelScene(TimeOfDayManager.TimeOfDay.Day));
        Engine.RegisterScene(5, "CityNight", () => BuildLevelScene(TimeOfDayManager.TimeOfDay.Night));
    }
}
