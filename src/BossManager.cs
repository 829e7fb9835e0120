/*
 * Each frame in which the player is more than 200 units behind this object on z, it asks
 * GameController whether the boss demise can spawn.
 */
using UnityEngine;

public class BossManager : MonoBehaviour
{
	[SerializeField]
	private GameObject objectToActivate;
	private Transform playerTransform;

	public void SpawnBossDemise()
	{
		// Runs only when called from outside this class; Update only reports readiness to
		// GameController.
		this.objectToActivate.SetActive(true);
	}

	private void Awake()
	{
		playerTransform = FindObjectOfType<PlayerScript>().transform;
	}

	private void Update()
	{
		if(playerTransform.transform.position.z + 200 < transform.position.z)
			SingletonMono<GameController>.Instance.OnBossManagerCanSpawnBossDemise(this);
	}
}
