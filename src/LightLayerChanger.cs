/*
 * Switches a renderer's GameObject between the "Obstacle" and "AlternateLight" layers. The two
 * public methods are the targets that LightCollider sends by name when colliders enter or leave
 * its trigger.
 */
using UnityEngine;

public class LightLayerChanger : MonoBehaviour 
{
	public Renderer rend;

	// Use this for initialization
	void OnEnable () 
	{
		// Each enable resets the layer to Obstacle, whatever layer it had before.
		rend.gameObject.layer = LayerMask.NameToLayer("Obstacle");
	}
	
	public void ChangeRendLayerToALternateLight()
	{
		rend.gameObject.layer = LayerMask.NameToLayer("AlternateLight");
	}

	public void ChangeRendLayerToObst()
	{
		rend.gameObject.layer = LayerMask.NameToLayer("Obstacle");
	}
}
