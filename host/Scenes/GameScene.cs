// Scene 3 "Game": a placeholder until the game scene is written.
using UnityEngine;

public static partial class Start
{
    static void BuildGameScene()
    {
        Debug.Log("game");
    }
}
