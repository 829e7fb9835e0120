// Scene 4 "City" (the level scene that every MissionHandler.scene names): a placeholder until it is written.
using UnityEngine;

public static partial class Start
{
    static void BuildLevelScene()
    {
        Debug.Log("level City");
    }
}
