using UnityEngine;

public class FogApply : MonoBehaviour
{
    /// <summary>
    /// Applies only fog on/off and distances; color and mode stay as RenderSettings already has
    /// them.
    /// </summary>
    void Awake ()
    {
        var lp = GetComponent<LightAndFogPresets>();

        RenderSettings.fog = lp.isFogEnabled;
        RenderSettings.fogStartDistance = lp.fogStart;
        RenderSettings.fogEndDistance   = lp.fogEnd;
    }
}
