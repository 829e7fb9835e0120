/*
 * Picks a random obstacle prefab from the entries whose allowed environments include the given
 * type. It logs an error and returns null when no entry matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DynamicSpawningObstacle : MonoBehaviour {

    [SerializeField]
    public DynamicSpawningObstacleInfo[] obstacles;

	public GameObject GetRandomPrefab(EnvironmentType trackEnvironmentType) {

		List<GameObject> obstaclesWithEnvironment = new List<GameObject>(10);

		foreach (DynamicSpawningObstacleInfo obstacleInfo in obstacles) {
			
			// The break stops after the first match, so each entry adds its prefab at most once.
			// An entry listed twice in obstacles is added twice and so is twice as likely to be
			// picked.
			foreach (EnvironmentType env in obstacleInfo.environmentsAllowed) {

				if (env == trackEnvironmentType) {
                    obstaclesWithEnvironment.Add(obstacleInfo.prefab);
					break;
				}
			}
		}

		if (obstaclesWithEnvironment.Count == 0) {
            Debug.LogError(string.Format("No obsatcles in pool: {0} allowed for environment: {1}", this.gameObject.name, SingletonMono<EnvironmentManager>.Instance.envrionmentType));
			return null;
		}

		// Integer Random.Range excludes the maximum, so with 3 matches the index is 0, 1 or 2.
		return obstaclesWithEnvironment[UnityEngine.Random.Range(0, obstaclesWithEnvironment.Count)];

	}

}
[Serializable]
public class DynamicSpawningObstacleInfo
{
    public GameObject prefab;
    public EnvironmentType[] environmentsAllowed;
}
