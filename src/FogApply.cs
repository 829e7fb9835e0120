/*
 * On Awake, copies fog enablement and distances from the sibling presets component into
 * RenderSettings.
 */
using UnityEngine;

public class FogApply : MonoBehaviour
{
    void Awake ()
    {
        var presets = GetComponent<LightAndFogPresets>();

        RenderSettings.fog = presets.isFogEnabled;
        RenderSettings.fogStartDistance = presets.fogStart;
        RenderSettings.fogEndDistance   = presets.fogEnd;
    }
}
