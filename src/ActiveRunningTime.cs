/*
 * Adds up, in one static total shared by every instance and never reset here, the game-scaled time
 * the player has spent alive.
 */
using UnityEngine;

public class ActiveRunningTime : MonoBehaviour
{
    static float timeUserActuallyRanInGame;

    public Controller controller;

    const float maximumAllowedForUpdate = 99999;

    public static float TimeUserSpentRunning
    {
        get => timeUserActuallyRanInGame;
    }

    void Update()
    {
        // Adding stops once the total reaches 99999, so it can pass that cap by at most one
        // frame's delta; the delta is multiplied by TimeManager.CustomTimeScale, so a scale of 0
        // adds nothing.
        if(timeUserActuallyRanInGame < maximumAllowedForUpdate &&
           controller.IsPlayerAlive())
            timeUserActuallyRanInGame += Time.deltaTime * TimeManager.CustomTimeScale;
    }
}
