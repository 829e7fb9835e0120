/*
 * Narrative token tied to a character. Pickup notifies the game controller and logs the item. Each
 * time the token is enabled, it shows one randomly chosen child of parentRandomShapes and hides
 * the rest.
 */
using UnityEngine;

public class NarrativeTokenPickup : PickUpAble 
{
	public MissionHandler.Characters characterThisBelongsTo;
	[SerializeField] Transform parentRandomShapes;

	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);
		
		SingletonMono<GameController>.Instance.OnNarrativeTokenPickup (this);

		Anl.LogItemCollect("NarrativeToken", PersistentData.CurrentLevel.levelIndex);
	}

	void OnEnable()
	{
		if (!parentRandomShapes) {
			return;
		}

		// The integer Random.Range excludes its upper bound, so the index runs from 0 to
		// childCount-1. With no children the loop does nothing.
		int randomIndex = Random.Range (0, parentRandomShapes.childCount);

		for (int i = 0; i < parentRandomShapes.childCount;i++)
		{
			parentRandomShapes.GetChild (i).gameObject.SetActive (i == randomIndex);
		}
	}
}
