using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YoyoProjectile : MonoBehaviour 
{

    public YoyoBehaviour yoyoBehaviour;
    public SoundReference dissolveSound;
	public float speed = 100f;
    public float lifeDuration = 3f;

    private GameObject obstacle;
    private List<Material> obstacleMats = new List<Material>();

    private void OnEnable()
    {
        StartCoroutine(DestroyCRT());
    }

    private void OnDisable()
    {
        StopCoroutine(DestroyCRT());
    }
    // Update is called once per frame
    void Update () 
    {
        // Scaled by CustomTimeScale as well as deltaTime, so the projectile also slows with the
        // game's own time scale.
        transform.Translate(0, 0, speed * Time.deltaTime * TimeManager.CustomTimeScale);
    }

    private IEnumerator DestroyCRT()
    {
        // Uses Unity's scaled time, unlike the gameplay-time cooldown in YoyoBehaviour.
        yield return new WaitForSeconds(lifeDuration);
        MainObjRecycler.DestroyObj(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The impact effect spawns on every hit, including hits on indestructible obstacles.
        yoyoBehaviour.SpawnFX(transform.position);

        // Only obstacles without the "obstacleIndestructible" tag are dissolved, and the sound
        // plays only for those.
        if (!other.tag.Equals("obstacleIndestructible"))
        {
			SingletonMono<DissolverManager>.Instance.Dissolve(FindPrefabFromCollider(other));
            if (dissolveSound != null)
            {
                SingletonMonoPrefab<AudioManager>.Instance.PlaySound3D(dissolveSound, transform.position, 1f);
            }
        }
        
        StopCoroutine(DestroyCRT());
        MainObjRecycler.DestroyObj(gameObject);
    }

    /// <summary>
    /// Returns the direct child of the track's obstacleParent that contains the collider, or null
    /// when the collider is not under it. Requires a Track in the collider's parents.
    /// </summary>
    public GameObject FindPrefabFromCollider(Collider other)
    {
        // get the track's obstacleParent from the collider's track.
        Transform obstacleParent = other.GetComponentInParent<Track>().obstacleParent;
        // get the collider's transform
        Transform obstaclePrefab = other.transform;
        // go up the transform chain until we find the obstacle prefab root
        while (obstaclePrefab.parent != obstacleParent)
        {
            if(obstaclePrefab.parent == null)
            {
                // if this object is not an obstacle prefab, return null
                return null;
            }
            obstaclePrefab = obstaclePrefab.parent;
        }
        // return the obstacle prefab root
        return obstaclePrefab.gameObject;
    }
}
