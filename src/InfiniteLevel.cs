/*
 * Endless level with no goals: event hooking is skipped, no goal ever counts as complete, and
 * normalized progress stays at zero. Its title is the score multiplier, 2 by default, which
 * DealWithExtraInfo can replace from JSON. Its episode is found by this object's sibling position
 * in the level manager's episode list.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;

public class InfiniteLevel : MissionHandler
{
    [Serializable]
    public class LevelInfoInfinite
    {
        public int scoreMultiplier;
    }

    public int scoreMultiplier = 2;
    public override float CurrentProgressNormalized
    {
        get
        {
            return 0f;
        }
    }

    public override string Description
    {
        get
        {
            return Loc.Get(92);
        }
    }

    public override string DescriptionEncore 
    {
        get
        {
            return Loc.Get(92);
        }
    }
    
    public override bool ShouldShowGameHUDAtBeginning
    {
        get
        {
            return true;
        }
    }

    public override string Title
    {
        get
        {
            return scoreMultiplier + "x";
        }
    }

    public override string GetGoalText(int i)
    {
        return base.GetGoalText(i);
    }
    /// <summary>
    /// Overridden empty so the base hook-up never reaches GetRelevantEvent, which returns null
    /// here.
    /// </summary>
    public override void HookUpToRelevantEvents()
    {
        //nothing to do here.. will always be on
    }
    public override bool IsGoalComplete(int i)
    {
        return false;
    }

    protected override UnityEvent GetRelevantEvent()
    {
        //do nothing.. infinite doesn't need goals
        return null;
    }

    public override EpisodeInfo Episode
    {
        get
        {
            return SingletonMonoPrefab<LevelManager>.Instance.episodes[transform.GetSiblingIndex()];
        }
    }

    /// <summary>
    /// JSON such as {"scoreMultiplier":3} makes Title read 3x.
    /// </summary>
    public override void DealWithExtraInfo(string aJson)
    {
        LevelInfoInfinite tIncomingInfo = JsonConvert.DeserializeObject<LevelInfoInfinite>(aJson);

        this.scoreMultiplier = tIncomingInfo.scoreMultiplier;
    }
}
