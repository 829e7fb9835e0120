// Scene 2 "MainMenu": a placeholder until the main menu is written.
using UnityEngine;

public static partial class Start
{
    static void BuildMainMenuScene()
    {
        Debug.Log("main menu");
    }
}
