/*
 * Counts the model's magnet coin-pickup events as progress; it has its own description key but
 * shares the encore key with the coin multiplier mission.
 */
using UnityEngine.Events;
using UnityEngine;

public class CollectLadyBugsWithMagnet : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(86, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(85);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onCoinPickupWithMagnet;
    }
}
