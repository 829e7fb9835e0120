// What Unity would load from the editor's files: the project's layers, the scene list (build settings) and the
// prefabs that the code loads by name from Resources.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Start
{
    public static void Register()
    {
        Engine.Reset();
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_WEB_ROOT")))
            Environment.SetEnvironmentVariable("GAME_WEB_ROOT", Path.Combine(AppContext.BaseDirectory, "web"));
        RegisterScenes();
        RegisterPrefabs();
    }

    static partial void RegisterScenes();
    static partial void RegisterPrefabs();
}
