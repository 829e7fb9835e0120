/*
 * Base for collectible objects. PickUp spawns the effect prefab at once or after destroyDelay,
 * then plays the pickup sound. If destroyPickup is set, it also hands the object to the recycler
 * after destroyDelay. OnDisable re-enables the trigger, so a reused instance can be collected
 * again.
 */
using UnityEngine;
using System.Collections;

public class PickUpAble : MonoBehaviour 
{
	public SoundRefSingleClip clipPickup;

	public GameObject prefabEffect;
	public Collider theTrigger;
	[SerializeField] bool destroyPickup = true;

	public bool isOnlyForSuperhero = false;

	public float destroyDelay;

	public virtual void PickUp(Collider aCollider)
	{
		// A destroyDelay of exactly 0 spawns the effect this frame. Any other value delays both
		// the effect and the destruction by the same time.
		if (destroyDelay == 0) {
			InstantiateFX (aCollider);
		} else {
			StartCoroutine (InstantiateFXDelayed (aCollider));
		}
		
		PlayPickupSound ();

		if (destroyPickup) {
			MainObjRecycler.DestroyObj(gameObject, destroyDelay);
		}
	}

	IEnumerator InstantiateFXDelayed(Collider aCollider)
	{
		yield return new WaitForSeconds (destroyDelay);
		InstantiateFX (aCollider);
	}

	void InstantiateFX(Collider aCollider)
	{
		if (prefabEffect != null)
		{
			EffetcController effect =  prefabEffect.GetComponent<EffetcController>();
			GameObject effectObj = MainObjRecycler.InstantiateObj(effect.gameObject);

			// The effect is parented to the character bone so that posOffset is applied in that
			// space. It is then moved under the collider, and SetParent keeps its world position.
			effectObj.transform.SetParent(aCollider.GetComponent<Controller>().characterInfo.șiraSpinării);
			effectObj.transform.localPosition = effect.posOffset;
			effectObj.transform.SetParent (aCollider.transform);

			// The effect goes back to the recycler after its own LifeTime.
			MainObjRecycler.DestroyObj(effectObj, effect.LifeTime);
		}
	}

	protected virtual void Awake()
	{
		
	}

	protected virtual void OnDisable()
	{
		theTrigger.enabled = true;
	}

	protected virtual void PlayPickupSound()
	{
		SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(clipPickup, 1f);
	}
}
