/*
 * At start, shrinks the object when banners apply, by a factor taken from the top offset of rect.
 */
using UnityEngine;

public class Custom3DCharSize : MonoBehaviour
{
    private float newScale;
    private float initialScale;

    public RectTransform rect;

    void Start()
    {
        initialScale = transform.localScale.x;

        if (ShouldShowBanners)
        {
            // offsetMax.y is negative when the top is pulled down: −40 gives 1 − (−40 / −400) =
            // 0.9 of the initial scale.
            newScale = initialScale * (1 - rect.offsetMax.y / (-200f * 2));
            transform.localScale = Vector3.one * newScale;
        }
    }

    /// <summary>
    /// True only when banners are active from the dashboard, ads aren't disabled for good, and
    /// lastUnlockedLevel is at least 3.
    /// </summary>
    private bool ShouldShowBanners
    {
        get
        {
            var bannersAvailable = PluginManager.AreBannersActivatedFromDashboard;
            var adsDisabledForever = SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever;
            var isRightPopupTrapSceneAlready = SaveManager.Data.lastUnlockedLevel >= 3;
            return bannersAvailable && !adsDisabledForever && isRightPopupTrapSceneAlready;
        }
    }
}
