using UnityEngine;

public class PanelOpenStickers : MonoBehaviour
{
	public Animator aniController;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnPressedSticker()
	{
		print("setting trigger");
		// The animator controller must define a "Tapped" trigger.
		aniController.SetTrigger("Tapped");
	}
}
