using UnityEngine;

public class LightCollider : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Objects inside this trigger switch to the alternate light layer and go back to the obstacle
	/// layer on exit. Objects without a receiver are ignored.
	/// </summary>
	void OnTriggerEnter(Collider otherCollider)
	{
		otherCollider.SendMessage("ChangeRendLayerToALternateLight", SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit(Collider otherCollider)
	{
		otherCollider.SendMessage("ChangeRendLayerToObst", SendMessageOptions.DontRequireReceiver);
	}
}
