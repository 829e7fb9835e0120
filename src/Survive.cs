/*
 * Counts second ticks as progress, so lasting long enough reaches the goals; both descriptions use
 * the same text key.
 */
using UnityEngine.Events;

public class Survive : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(250, goals[2]);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(250);
        }
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onTickSecond;
    }
}
