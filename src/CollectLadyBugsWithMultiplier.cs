/*
 * Counts the model's multiplier coin-pickup events as progress; it has its own description key but
 * shares the encore key with the magnet mission.
 */
using UnityEngine.Events;

public class CollectLadyBugsWithMultiplier : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(87, goals[2]);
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
        return model.onCoinPickupWithMultiplier;
    }
}
