/*
 * Counts coin pickups as progress; the description shows the third goal and the encore text
 * reports how many remain.
 */
using UnityEngine.Events;

public class CollectLadyBugs : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(84, goals[2]);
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
        return model.onCoinPickup;
    }
}
