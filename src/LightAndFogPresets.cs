/*
 * Stores lighting and fog settings, pushes the fog values into RenderSettings on Awake, in edit
 * mode too, and applies shadow biases to the main light on enable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightAndFogPresets : MonoBehaviour
{
    [Header("Lighting")]
    public bool doesHaveSecondaryLight;
    public Light mainLight;
    public Light secondaryLight;

    [Header("Fog")]
    public bool isFogEnabled = true;
    public Color fogColor = new Color(0.439f, 0.745f, 0.965f);
    public FogMode fogMode = FogMode.Linear;
    public float fogStart = 100f;
    public float fogEnd   = 400f;

    public float shadowBias = 0.255f;
    public float shadowNormalBias = 0.077f;

    void UpdateRenderSettings()
    {
        RenderSettings.fog         = isFogEnabled;
        RenderSettings.fogColor    = fogColor;
        RenderSettings.fogMode     = fogMode;
        RenderSettings.fogStartDistance = fogStart;
        RenderSettings.fogEndDistance   = fogEnd;
    }

    void Awake()
    {
        UpdateRenderSettings();

        // A light assigned in the inspector skips the scene search.
        if (mainLight != null)
            return;

        // Lights are matched by name prefix; if several match, the last one found wins.
        var lights  = FindObjectsOfType<Light>();
        foreach (var sceneLight in lights)
        {
            if (sceneLight.name.StartsWith("Main"))
                mainLight = sceneLight;
            if (sceneLight.name.StartsWith("Secondary"))
                secondaryLight = sceneLight;
        }
    }

    /// <summary>
    /// Unity runs Awake before OnEnable on the same object, so a light found by name is set by now.
    /// </summary>
    void OnEnable()
    {
        mainLight.shadowBias = shadowBias;
        mainLight.shadowNormalBias = shadowNormalBias;
    }
}
