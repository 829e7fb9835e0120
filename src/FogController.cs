using System;
using RenderSettings = UnityEngine.RenderSettings;

/// Control the fog effect programatically.
using UnityEngine;

/// <summary>
/// Pushes fog settings into the listed materials' shader properties; every material here must
/// expose the four fog properties.
/// </summary>
public class FogController : MonoBehaviour {
    public UnityEngine.Material[] materials;
    /// Fog color
    public Color FogColor;

    /// How quickly the fog will become opaque.
    /// The closer to 1,
    [Range(0f, 1f)]
    public float FogDensity;
    public float FogStart;
    public float FogEnd = 100f;
    ///
    /// How far from floor should be fog start
    ///
    /// Create fog:
    /// To increase fog from screen center, make FogStart = 0.0f.
    /// To decrease fog from screen center, make FogStart = player.standingY;
    ///

    public void SetFogValues()
    {
        // An empty array returns early and changes nothing.
        if (materials.Length == 0)
            return;
        print(materials.Length);
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetColor("_V_CW_Fog_Color", FogColor);
            materials[i].SetFloat("_V_CW_Fog_Density", FogDensity);
            materials[i].SetFloat("_V_CW_Fog_Start", FogStart);
            materials[i].SetFloat("_V_CW_Fog_End", FogEnd);
        }
    }

    /// <summary>
    /// Runs in the editor whenever an inspector value changes, so fog edits show at once on the
    /// shared materials.
    /// </summary>
    void OnValidate()
    {
        SetFogValues();
    }
}
