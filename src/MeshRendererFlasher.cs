/*
 * Turns the assigned renderer on each time this object is enabled, then turns it off again through
 * a Timer after timeToKeepActive seconds. Nothing happens while PersistentData.IsTestingGLD is
 * set.
 */
using UnityEngine;

public class MeshRendererFlasher : MonoBehaviour
{
	[SerializeField] private MeshRenderer rend;
	[SerializeField] private float timeToKeepActive = 1.0f;

	private void OnEnable() 
	{
		if (PersistentData.IsTestingGLD)
        {
			return;
		}

		rend.enabled = true;
	
		Timer.CreateAndStartTimer(timeToKeepActive, () => {
			rend.enabled = false;
		}, false);
	}

}
