/*
 * Level panel positions registered through AddPointForCollectible form a pool, and
 * SetupCollectibles draws one of them at random and spawns the ladybugs prefab near it under the
 * spawn parent. Points must be registered before setup runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapCollectiblesSpawner : MonoBehaviour {

    [SerializeField]
    private Transform collectiblesSpawnParent;

    [SerializeField]
    private GameObject ladybugsPrefab;

    [SerializeField]
    private GameObject butterfliesPrefab;


    private List<Transform> collectibleLevelPoints = new List<Transform>();

    private void Awake() {

    }

    public void AddPointForCollectible(PanelLevel levelPoint) {
        collectibleLevelPoints.Add(levelPoint.transform);
    }

    public void SetupCollectibles() {
        // With no registered points nothing spawns, and Random.Range never gets an empty range.
        if (collectibleLevelPoints.Count == 0)
            return;

        int remainingCollectibles = SaveManager.Data.mapCollectiblesRemainingCount;

        int pointIndexChosen = Random.Range(0, collectibleLevelPoints.Count);
        Transform point = collectibleLevelPoints[pointIndexChosen];
        // Taking the point out of the pool makes a later call pick a different panel.
        collectibleLevelPoints.RemoveAt(pointIndexChosen);

        Vector3 spawnPosition = point.position;
        // Each axis shifts by up to 5 units either way.
        spawnPosition.x += Random.Range(-5f, 5f);
        spawnPosition.y += Random.Range(-5f, 5f);
        Instantiate(ladybugsPrefab, spawnPosition, Quaternion.identity, collectiblesSpawnParent);
    }
}
