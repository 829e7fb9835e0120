/// <summary>
/// Per-stage boss tuning, copied into BossBehaviour's fields of the same names.
/// </summary>
[System.Serializable]
public class BossParameters
{
    public float spawnObstaclesDelay;
    public float timeBetweenShots;
    public float speed;
    public float moveProjectileToStartingSpotDuration;
    public float obstacleScaleUpDuration;
    public float obstacleScaleUpDelay;
    public float secondObstacleSpawnChance;
    public float secondObstacleSpawn_minDelay;
    public float secondObstacleSpawn_maxDelay;
    public bool enableSideKick;
}
