// Test support: each test plays from a clean engine and game state, with its own GAME_DATA_PATH folder, through the
// start's scene list and prefabs and the host's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string DataPath { get; private set; }

    /// <summary>Starts the game at scene 0: a clean state and, unless the last data is kept (a restart), a new data folder;
    /// what the game printed.</summary>
    public static string Boot(bool keepData = false)
    {
        ResetStatics();
        if (!keepData || DataPath == null)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
        }
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        return Capture(() => Program.Boot());
    }

    /// <summary>A fresh game past the age gate whose tutorial level is won (and the map tutorial too, if asked), restarted
    /// on that save; `beforeRestart` may change the save first.</summary>
    public static void RestartPastTheTutorial(bool mapTutorialDone = false, Action beforeRestart = null)
    {
        Boot();
        SplashTests.ToSplash();
        SaveManager.Data.SetStarsForLevel(1, LevelManager.Instance.episodes[0].levels[0]);
        if (mapTutorialDone)
        {
            SaveManager.Data.isMainMenuTutorialDone = true;
            SaveManager.Data.lastTutorialInstruction = 5;
        }
        if (beforeRestart != null) beforeRestart();
        SaveManager.Instance.SaveLocally();
        Do("quit");
        Boot(keepData: true);
    }

    /// <summary>A game past the tutorial level (and the map tutorial, unless told otherwise) restarted at the map, with what
    /// `beforeRestart` changes in its save; the session's popups (the day's reward, the subscription promo, the chests)
    /// closed unless told otherwise.</summary>
    public static MainMenuView ToMap(Action beforeRestart = null, bool mapTutorialDone = true, bool closePopups = true)
    {
        RestartPastTheTutorial(mapTutorialDone, beforeRestart);
        Do("wait 3");
        if (closePopups) Do("click ButtonCollectDailyReward", "click ButtonCloseSubscriptionPromo", "click ButtonCloseChests", "frames 2");
        return UnityEngine.Object.FindObjectOfType<MainMenuView>();
    }

    /// <summary>A game past the tutorial restarted at the map, where `atTheMap` may act, then the level of that index loaded
    /// as the menu's Play does (its random draws seeded) and, unless told otherwise, its episode panel's Play pressed.</summary>
    public static MissionHandler ToLevel(int index, Action<MissionHandler> atTheMap = null, bool play = true)
    {
        RestartPastTheTutorial();
        Do("wait 2");
        MissionHandler level = LevelManager.Instance.episodes.SelectMany(e => e.levels).ElementAt(index);
        if (atTheMap != null) atTheMap(level);
        // The random draws (the engine's and the game's own) seeded with the index, so that the level's run repeats.
        UnityEngine.Random.InitState(index);
        typeof(Extensions).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Random(index));
        MainMenuModel.LoadLevel(level);
        Do("wait 3");
        if (play) Do("click ButtonEpisodePlay");
        return level;
    }

    /// <summary>Runs the host's commands and returns what the game printed.</summary>
    public static string Do(params string[] commands)
    {
        return Capture(() => { foreach (string c in commands) Program.Command(c); });
    }

    static string Capture(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { action(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    static Dictionary<FieldInfo, object> pristine;

    /// <summary>The game's and the stand-ins' statics start over as in a new process: each plain static field gets back
    /// the value it had after its type was first initialised (a new instance of the same class for an object).</summary>
    static void ResetStatics()
    {
        if (pristine == null)
        {
            pristine = new Dictionary<FieldInfo, object>();
            foreach (Assembly a in new[] { typeof(SaveManager).Assembly, typeof(UnityEngine.Object).Assembly })
                foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) pristine[f] = Copy(f.GetValue(null));
                }
        }
        foreach (var kv in pristine) kv.Key.SetValue(null, Copy(kv.Value));
    }

    static object Copy(object v)
    {
        if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
        if (v is Array) return ((Array)v).Clone();
        object copy = Activator.CreateInstance(v.GetType(), true);
        if (v is IDictionary) foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)copy)[e.Key] = e.Value;
        else if (v is IList) foreach (object e in (IList)v) ((IList)copy).Add(e);
        return copy;
    }
}
