/*
 * Counts the model's shield-break obstacle events as progress, with the third goal in the
 * description and shared remaining-count encore text.
 */
using UnityEngine.Events;

public class BreakShitWithShield : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(74, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(75);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onObstacleBreakWithShield;
    }
}
