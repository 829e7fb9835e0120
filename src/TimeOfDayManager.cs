/*
 * Applies a day or night preset to the scene once at startup: once EnvironmentManager exists,
 * light intensity, fog color and camera background come from presets, indexed by the numeric value
 * of its timeOfDay.
 */
using UnityEngine;
using System.Collections;


public class TimeOfDayManager : MonoBehaviour
{	
	public Light light;
	public Light extraNightLight1;
    public Camera GameplayCamera;
	public float extraNightLight1Intensity = 1.0F;

    public enum TimeOfDay
    {
        Day, Night
    }

	/// <summary>
	///  day / night presets
	/// </summary>
	public TimeOfDayManager.TimeOfDayModel[] presets;

    [System.Serializable]
    public class TimeOfDayModel
    {
        public Color CameraBackgroundColor;
        public Color FogColor;
        public float LightIntensity;
    }

    IEnumerator Start () 
	{
        // Polls once per frame until the EnvironmentManager instance is available, since the
        // preset index comes from it.
        while (SingletonMono<EnvironmentManager>.Instance == null) {

            yield return null;
        }

        light.intensity = presets[(int)SingletonMono<EnvironmentManager>.Instance.timeOfDay].LightIntensity;
        RenderSettings.fogColor = presets[(int)SingletonMono<EnvironmentManager>.Instance.timeOfDay].FogColor;
        GameplayCamera.backgroundColor = presets[(int)SingletonMono<EnvironmentManager>.Instance.timeOfDay].CameraBackgroundColor;

        // Unity's null check lets the extra light stay unassigned; when set, it gets
        // extraNightLight1Intensity whatever the time of day.
        if(extraNightLight1) {
            extraNightLight1.intensity = extraNightLight1Intensity;
        }
    }	
}
