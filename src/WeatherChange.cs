/*
 * Blends the scene between a clear look and a storm look by using LeanTween to move five
 * properties together: decor material colours, lightmap intensity, fog colour, skybox blend and
 * realtime shadow strength. Start resets the materials and fog preset to the clear values and
 * caches the lights in the scene. StartStormWeather runs the tweens from the initial to the final
 * values after stormWeatherDelay, and StartSunnyWeather runs them back after sunnyWeatherDelay.
 * Reset runs again on quit.
 */
using UnityEngine;

public class WeatherChange : MonoBehaviour
{
    public float duration;
    public LeanTweenType ease;
    [Space(20)]
    public Color initialDecorColor;
    public Color finalDecorColor;
    public float initialLightmapIntensity = 1.8f;
    public float finalLightmapIntensity = 1.0f;
    [Header("Realtime Shadow Strength")]
    public float initialShadowStrength = 1.0f;
    public float finalShadowStrength = 0.5f;
    public Color initialFogColor;
    public Color finalFogColor;
    public float stormWeatherDelay;
    public float sunnyWeatherDelay = 1.0f;

    /// <summary>
    /// During tweens, the fog colour is written both here and to RenderSettings; Reset sets only
    /// this one.
    /// </summary>
    public LightAndFogPresets lfp;  
    [Header("Skybox")]
    public Material skyboxMat;
    [Header("Mats that change LightColor")]
    public Material[] decorMats_LightColor;
    [Header("Mats that change Lightmap Intensity")]
    public Material[] decorMats_LightmapIntensity;
    [Header("Mats that change Main Color")]
    public Material[] decorMats_Main;

    /// <summary>
    /// Filled once in Start; only the lights found then receive the shadow tweens.
    /// </summary>
    Light[] lights;

    /// <summary>
    /// Restores the skybox blend, lfp fog colour and decor materials to their clear values, but
    /// leaves RenderSettings fog and light shadow strengths unchanged. Unity also calls a method
    /// named Reset in the editor when the component is added or reset, so this can run outside play
    /// mode.
    /// </summary>
    public void Reset()
    {
        skyboxMat.SetFloat("_Blend", 0.0f);
        lfp.fogColor = initialFogColor;

        for(int i = 0; i < decorMats_LightColor.Length; i++)
        {
            decorMats_LightColor[i].SetColor("_LightColor", initialDecorColor);
        }
        for (int i = 0; i < decorMats_Main.Length; i++)
        {
            // The main colour uses the same colour as _LightColor, so a single tween, ChangeColor,
            // drives both sets of materials.
            decorMats_Main[i].SetColor("_Color", initialDecorColor);
        }
        for(int i = 0; i < decorMats_LightmapIntensity.Length; i++)
        {
            decorMats_LightmapIntensity[i].SetFloat("_LightmapIntensity", initialLightmapIntensity);
        }
    }

    public void StartStormWeather()
    {
        // All five tweens share duration, delay and ease, so they move in step; with duration 3
        // and delay 2, every value changes from 2 s to 5 s after the call.
        LeanTween.value(gameObject, ChangeColor,
            initialDecorColor, finalDecorColor, duration)
            .setDelay(stormWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeFogColor,
            initialFogColor, finalFogColor, duration)
            .setDelay(stormWeatherDelay).setEase(ease);
        // The storm ends at a skybox blend of 1, and Reset and the sunny tweens bring it back to
        // 0.
        LeanTween.value(gameObject, ChangeSkyboxBlend,
            0.0f, 1.0f, duration)
            .setDelay(stormWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeShadowStrength,
            initialShadowStrength, finalShadowStrength, duration)
            .setDelay(stormWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeIntensity,
            initialLightmapIntensity, finalLightmapIntensity, duration)
            .setDelay(stormWeatherDelay).setEase(ease);
    }
    
    public void StartSunnyWeather()
    {
        // The tweens start from the fixed final values rather than the current state, so this
        // assumes the storm values have been reached.
        LeanTween.value(gameObject, ChangeColor,
            finalDecorColor, initialDecorColor, duration)
            .setDelay(sunnyWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeFogColor,
            finalFogColor, initialFogColor, duration)
            .setDelay(sunnyWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeSkyboxBlend,
            1.0f, 0.0f, duration)
            .setDelay(sunnyWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeShadowStrength,
            finalShadowStrength, initialShadowStrength, duration)
            .setDelay(sunnyWeatherDelay).setEase(ease);
        LeanTween.value(gameObject, ChangeIntensity,
            finalLightmapIntensity, initialLightmapIntensity, duration)
            .setDelay(sunnyWeatherDelay).setEase(ease);
    }

    void ChangeColor(Color color)
    {
        for (int i = 0; i < decorMats_LightColor.Length; i++)
        {
            decorMats_LightColor[i].SetColor("_LightColor", color);
        }
        for (int i = 0; i < decorMats_Main.Length; i++)
        {
            decorMats_Main[i].SetColor("_Color", color);
        }
    }

    void ChangeFogColor(Color val)
    {
        // Sets the live fog colour and copies it into lfp, so the preset holds the same colour.
        RenderSettings.fogColor = val;
        lfp.fogColor = val;
    }

    void ChangeIntensity(float val)
    {
        for (int i = 0; i < decorMats_LightmapIntensity.Length; i++)
        {
            decorMats_LightmapIntensity[i].SetFloat("_LightmapIntensity", val);
        }
    }

    void ChangeShadowStrength(float val)
    {
        // Relies on the lights array that Start fills.
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].shadowStrength = val;
        }
    }

    void ChangeSkyboxBlend(float val)
    {
        skyboxMat.SetFloat("_Blend", val);
    }

    /// <summary>
    /// In the editor, changes to material assets outlive play mode, so the clear values are
    /// restored here.
    /// </summary>
    void OnApplicationQuit()
    {
        Reset();
    }
    
    void Start()
    {
        // Shadow strengths are not set here, so each light keeps its own value until a tween runs.
        Reset();
        lights = FindObjectsOfType(typeof(Light)) as Light[];
    }
}
