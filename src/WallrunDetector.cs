/*
 * Lets the Controller of a Player-tagged collider wallrun on this detector's side while inside the
 * trigger, and ends that side's wallrun when it leaves.
 */
using UnityEngine;

public class WallrunDetector : MonoBehaviour 
{
    public ControllerUtils.Direction side = ControllerUtils.Direction.Left;

	void OnTriggerEnter(Collider other)
	{
        if (other.tag.Equals("Player"))
        {
            other.GetComponent<Controller>().CanDoWallrun(side);
        }
	}
	
	void OnTriggerExit(Collider other)
	{
        if (other.tag.Equals("Player"))
        {
            other.GetComponent<Controller>().EndWallrun(side);
        }
	}
}
