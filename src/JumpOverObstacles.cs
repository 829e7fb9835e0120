/*
 * Counts jump-over-obstacle events as progress, showing the third goal in the description and
 * remaining-count text for encores.
 */
using UnityEngine.Events;

public class JumpOverObstacles : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(93, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(94);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onJumpOverObstacle;
    }
}
