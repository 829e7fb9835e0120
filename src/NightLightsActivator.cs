/*
 * At start, if an environment manager exists and it is night, activates every object in
 * objectsToActivate; otherwise leaves them unchanged.
 */
using UnityEngine;

public class NightLightsActivator : MonoBehaviour {
	
	//SET THESE FROM INSPECTOR
	public GameObject[] objectsToActivate;
	
	void Start(){
		if (SingletonMono<EnvironmentManager>.Instance == null)
			return;
		if (SingletonMono<EnvironmentManager>.Instance.timeOfDay == TimeOfDayManager.TimeOfDay.Night)
		{
			for(int i = 0; i < objectsToActivate.Length; i++){
				objectsToActivate[i].SetActive(true);
			}
		}
	}
}
