/*
 * Plays a rewarded ad and grants butterfliesAmount butterflies (1) when it is completed. The grant
 * is saved locally at once, while a skipped or failed ad only writes a log line.
 */
using UnityEngine;

public class RVButton : MonoBehaviour
{
    static System.Action ask;

    private int butterfliesAmount = 1;

    public void ShowAdForButterFlies()
    {
        PersistentSelfGeneratingSingleton<AdsManager>.Instance.ShowRewardedAd("ButtonRVMainMenu", null,
            () =>
            {
                OperationalManager.Log("rewarding user in shop for rw ad");
                SaveManager.Data.economy.Add(Currency.Butterflies, butterfliesAmount);
                SaveManager.Instance.SaveLocally();
            },
            () =>
            {
                OperationalManager.Log("user did not complete the rew ad. Skipping");
            });
    }
}
