/*
 * Counts slide-under-obstacle events as progress, with the third goal in the description and
 * shared remaining-count encore text.
 */
using UnityEngine.Events;

public class SlideUnderObstacles : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(96, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(97);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onSlideUnderObstacle;
    }
}
