/*
 * Tints the color property of every listed material with the day or night color. Changes made in
 * the inspector apply at once; at runtime, Start waits half a second, reads the time of day and
 * applies the matching color.
 */
using UnityEngine;
using System.Collections;
 
public class ShadowColorizer : MonoBehaviour {
    public string colorPropertyName = "_TintColor";
    public Color nightColor;
	public Color dayColor;
	public bool isNightLevel;
	public Material[] materials;
 
	void ChangeColor()
	{
		if(isNightLevel)
			for(int i=0;i<materials.Length;i++)
				materials[i].SetColor(colorPropertyName,nightColor);
		else
			for(int i=0;i<materials.Length;i++)
				materials[i].SetColor(colorPropertyName,dayColor);
	}
	
	void OnValidate()
    {
		ChangeColor();
    }

    IEnumerator SetColorDependingOnTimeOfDay()
    {
        yield return new WaitForSeconds(0.5f);
        // Only Night counts as night; any other time of day gets dayColor.
        isNightLevel = SingletonMono<EnvironmentManager>.Instance.timeOfDay == TimeOfDayManager.TimeOfDay.Night;
        ChangeColor();
    }

    void Start()
    {
       StartCoroutine(SetColorDependingOnTimeOfDay());
    }
}
