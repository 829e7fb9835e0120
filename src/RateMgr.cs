/*
 * Thin rate-prompt helper: never-show and rating requests go to TabTaleManager, while the
 * never-show flag and last rated level come from SaveManager data.
 */
using UnityEngine;

public class RateMgr : PersistentSelfGeneratingSingleton<RateMgr>
{
    public void SetNeverShow()
    {
        TabTaleManager.Instance.SetNeverShowRate();
    }

    public bool GetNeverShow()
    {
        return SaveManager.Data.neverShowRate;
    }

    public void RateUs()
    {
        TabTaleManager.Instance.RateUs(true);
    }

    public int GetLastLevelRated()
    {
        return SaveManager.Data.lastLevelRated;
    }

    public void SetLastLevelRated(int level)
    {
        SaveManager.Data.lastLevelRated = level;
        SaveManager.Instance.SaveLocally();
    }
}
