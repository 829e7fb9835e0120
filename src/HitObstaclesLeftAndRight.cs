/*
 * Counts side-stumble hits as progress, with the third goal in the description and remaining-count
 * encore text from the base class.
 */
using UnityEngine.Events;

public class HitObstaclesLeftAndRight : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(90, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(91);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onHitSideStumble;
    }
}
