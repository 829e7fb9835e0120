// Constants, PersistentData, OperationalManager (with its RemoteDataLoader) and GameConsole.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Start
{
    static void RegisterCorePrefabs()
    {
        Resources.Register("Constants", () =>
        {
            Constants c = B.New<Constants>("Constants");
            c.isTutorialDisabled = false;
            c.release = true;
            // The pools are on (the switch is deprecated; the track and the boss fill them): a bubble burst in its flight is
            // recycled, not destroyed, so the flight's tween ends and the boss throws again.
            c.dontRecycle = false;
            c.obstacleGridCellSize = new Vector2(13f, 13f);
            c.resetMathDistance = 1000f;
            string[] characters = Enum.GetNames(typeof(MissionHandler.Characters));
            c.characterIconsForMap = new Sprite[characters.Length];
            for (int i = 0; i < characters.Length; i++) c.characterIconsForMap[i] = B.Sprite("MapIcon" + characters[i]);
            c.starEnabled = B.Sprite("StarEnabled");
            c.starDisabled = B.Sprite("StarDisabled");
            return c.gameObject;
        });

        Resources.Register("PersistentData", () =>
        {
            PersistentData p = B.New<PersistentData>("PersistentData");
            p.episodeToLoad = 0;
            p.levelToLoad = 0;
            return p.gameObject;
        });

        Resources.Register("OperationalManager", () =>
        {
            OperationalManager ops = B.New<OperationalManager>("OperationalManager");
            ops.isDebug = false;
            ops.logMode = LogModeType.Verbose;
            ops.buildVersion = "1.0.0";
            // OperationalManager reads the counter with GetComponent, so it sits on the same object.
            ops.gameObject.AddComponent<FPSCounter>();
            RemoteDataLoader loader = B.New<RemoteDataLoader>("RemoteDataLoader", ops.gameObject);
            B.Set(loader, "debugOptions", VerboseLogs());
            loader.configFiles = new List<TextAsset> { B.TextFile("Config/GLD_A"), B.TextFile("Config/GLD_B") };
            loader.defaultConfig = "GLD_A";
            loader.configDownloadTimeout = 10f;
            return ops.gameObject;
        });

        Resources.Register("GameConsole", () =>
        {
            GameConsole console = B.New<GameConsole>("GameConsole");
            GameObject panel = B.Go("ConsolePanel", console.gameObject);
            B.Set(console, "labelLogs", B.Tmp("LabelLogs", panel.transform));
            B.Set(console, "buttonClear", B.Inactive(B.Button("ButtonClearConsole", panel)));
            return console.gameObject;
        });
    }
}
