/*
 * Tutorial level that counts coin pickups like the coin mission. It starts with the game HUD
 * hidden and shows a fixed description rather than a goal count.
 */
using UnityEngine.Events;

public class Tutorial : MissionHandler
{
    public override string Description
    {
        get
        {
            return Loc.Get(100);
        }
    }

    public override string DescriptionEncore
    {
        get
        {
            return GetEncoreDescriptionForNormalMission(85);
        }
    }
    
    public override bool ShouldShowGameHUDAtBeginning
    {
        get
        {
            return false;
        }
    }
    
    public override void HookUpToRelevantEvents()
    {
        base.HookUpToRelevantEvents();
    }

    protected override UnityEvent GetRelevantEvent()
    {
        return model.onCoinPickup;
    }
}
