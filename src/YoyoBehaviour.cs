/*
 * Fires projectiles from spawnPoint in a loop while enabled. Each ShootProjectile spawns one
 * through MainObjRecycler, gives it a reference back to this component, waits shootCooldown
 * gameplay seconds and starts itself again. Disabling stops all coroutines, which ends the loop.
 * Projectiles call SpawnFX through that reference, which spawns the impact effect at the hit point
 * plus its offset and removes it after its lifetime.
 */
using UnityEngine;
using System.Collections;

public class YoyoBehaviour : MonoBehaviour {
	
	public GameObject ladybugProjectile;
    public GameObject catNoirProjectile;
    public Transform spawnPoint;
    public float shootCooldown;

    public GameObject impactFX;
    public Vector3 impactFX_Offset;

    private GameObject projectile;

    private void Awake()
    {
        projectile = ladybugProjectile;
    }

    private void OnEnable()
    {
        StartCoroutine(ShootProjectile());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator ShootProjectile()
    {
        GameObject newProjectile = MainObjRecycler.InstantiateObj(projectile, spawnPoint.position, Quaternion.identity);
        newProjectile.GetComponent<YoyoProjectile>().yoyoBehaviour = this;

        yield return new WaitForGameplaySeconds(shootCooldown);

        StartCoroutine(ShootProjectile());

    }

    public void SpawnFX(Vector3 position)
    {
        EffetcController fx = impactFX.GetComponent<EffetcController>();
        GameObject go = MainObjRecycler.InstantiateObj(fx.gameObject, (position + fx.posOffset), Quaternion.identity);
        MainObjRecycler.DestroyObj(go, fx.LifeTime);
    }
}
