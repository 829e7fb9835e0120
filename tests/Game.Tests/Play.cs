// Test support: each test plays from a clean engine and game state, with its own GAME_DATA_PATH folder, through the
// start's scene list and prefabs and the host's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string DataPath { get; private set; }

    /// <summary>Starts the game at scene 0: a clean state and, unless the last data is kept (a restart), a new data folder.</summary>
    public static void Boot(bool keepData = false)
    {
        ResetStatics();
        if (!keepData || DataPath == null)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
        }
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Capture(() => Program.Boot());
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

    /// <summary>The game's statics start over as in a new process (types whose statics are all plain fields).</summary>
    static void ResetStatics()
    {
        foreach (Assembly a in new[] { typeof(SaveManager).Assembly, typeof(UnityEngine.Object).Assembly })
            foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                FieldInfo[] statics = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsLiteral).ToArray();
                if (statics.Length == 0 || statics.Any(f => f.IsInitOnly)) continue;
                foreach (FieldInfo f in statics) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
            }
    }
}
