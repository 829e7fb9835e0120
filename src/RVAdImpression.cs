/*
 * On each enable, logs whether a rewarded ad is ready and, only when one is ready, records a
 * rewarded-button impression tagged with rvOrigin.
 */
using UnityEngine;

public class RVAdImpression : MonoBehaviour
{
    public string rvOrigin;
    private void OnEnable()
    {
        OperationalManager.Log("Sending rewarded ad impression: "+ PersistentSelfGeneratingSingleton<AdsManager>.Instance.IsAdReady());
        if(PersistentSelfGeneratingSingleton<AdsManager>.Instance.IsAdReady())
            Anl.LogRewardedButtonImpression(rvOrigin);
    }



}
