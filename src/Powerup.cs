/*
 * Base for timed powerups. PickUp runs the collectible pickup and then hands itself to
 * PowerupController.ActivatePowerup. Each UpdateTimer call sends the remaining progress to
 * powerupUI and stops the powerup once currentTime reaches duration. StopPowerup plays the end
 * sound, deactivates the powerup through the controller, and recycles both this object and its
 * effect on the player. Duration is read from the shop config in Awake.
 */
using UnityEngine;
using System.Collections;

public class Powerup : PickUpAble 
{
	public float duration;
	public float currentTime;

	public GameObject prefabEffectOnPlayer;
	public GameObject currentEffectOnPlayer;

	public Sprite hudIcon;
	public SoundReference powerupLoop;
	public SoundReference powerupEnd;
	public PowerupUI powerupUI;

	public bool setEffectInMagnetPosition;

	protected PowerupController powerupController;

	bool ignoreFirstEnable = true;

	public void ActivatePowerupEffectOnPlayer()
	{
		// Any previous effect is recycled first, so each powerup tracks at most one effect
		// instance.
		if (currentEffectOnPlayer) {
			MainObjRecycler.DestroyObj (currentEffectOnPlayer);
		}

		currentEffectOnPlayer = MainObjRecycler.InstantiateObj (prefabEffectOnPlayer);

		// The effect sits at the origin of either the magnet position or the controller's
		// transform.
		if (setEffectInMagnetPosition) {
			currentEffectOnPlayer.transform.SetParent (powerupController.magnetPos);
			currentEffectOnPlayer.transform.localPosition = Vector3.zero;
		} else {
			currentEffectOnPlayer.transform.SetParent (powerupController.transform);
			currentEffectOnPlayer.transform.localPosition = Vector3.zero;
		}
	}
	
	public virtual bool CanSurviveCrash()
	{
		return false;
	}

	public virtual void OnCoinEnterMagnetCollider(Collider collider)
	{
		
	}

	public virtual void OnCoinPickup(Coin coin)
	{
		
	}

	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);

		powerupController.ActivatePowerup (this);
	}

	public virtual void StopPowerup()
	{
		SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(powerupEnd, 1f);

		powerupController.DeactivatePowerup (this);
		MainObjRecycler.DestroyObj (gameObject);
		MainObjRecycler.DestroyObj (currentEffectOnPlayer);
	}

	public void UpdateTimer()
	{
		// Progress falls linearly from 1 to 0: a duration of 10 with currentTime 2.5 gives 1 - 0.1
		// * 2.5 = 0.75.
		float progress = (1f - (1f / duration) * currentTime);

		powerupUI.SetPowerupProgress (progress);
		
		// The check runs before time advances, so the call that stops the powerup has already
		// reported progress at or below 0.
		if (currentTime >= duration) {
			StopPowerup ();
		}

		// The timer advances by frame time scaled by TimeManager's compound time scale.
		currentTime += Time.deltaTime * TimeManager.CompoundTimeScale ();
	}

	protected override void Awake ()
	{
		base.Awake ();

		powerupController = FindObjectOfType<PowerupController> ();

		// The key is the runtime class name in upper case, so a Magnet instance looks up "MAGNET".
		duration = Constants.Config.shopData.GetPowerupDuration (GetType ().Name.ToUpper ());
	}

	IEnumerator LogShownForAnalytics()
	{
		yield return null;

		// Only keys already in the dictionary are counted; for Shield the key is
		// "skillShownShield".
		string analyticsKey = "skillShown" + GetType ().ToString ();

		if (!powerupController.analyticsPowerupData.ContainsKey (analyticsKey)) {
			yield break;
		}
		
		powerupController.analyticsPowerupData [analyticsKey]++; 

		yield break;
	}

	void OnEnable()
	{
		StartCoroutine (LogShownForAnalytics ());
	}
}
