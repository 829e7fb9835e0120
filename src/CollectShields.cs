/*
 * Counts shield pickups as progress; the encore text gives the count left to the first goal, then
 * to the third.
 */
using UnityEngine.Events;

public class CollectShields : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(88, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(89);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onShieldPickup;
    }
}
