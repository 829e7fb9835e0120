/*
 * Base for coin layouts: subclasses supply GetPositions, and Spawn places one recycled coin
 * prefab, parented to this object, at each local offset in cachedPositions. ProcessCoin lets
 * subclasses set per-coin flags before the magnet state is reset.
 */
using UnityEngine;

/*
 * Writes positions on a rectirling to place coins
 */
public abstract class CoinShapeComputer : TrackObjectSpawnerOne
{
    public Vector3[] cachedPositions;
    public bool onlyShowForMagnet;

    public abstract Vector3[] GetPositions();

    public float coinSpacing = 1;
     
    [SerializeField]
    float timeOffsetRotatorIncrement = 0.1f;

    public override void AddPrefabsToPreinst(System.Collections.Generic.Dictionary<GameObject, int> allObjs)
    {
        base.AddPrefabsToPreinst(allObjs);

        // After the base call, adds positionCount - 1 more entries for the prefab, one fewer than
        // the number of positions.
        int positionCount = GetPositions().Length;
        for (int i = 1; i < positionCount; ++i)
        {
            Track.CachedObstacleConfig.AddToDic(prefab, allObjs);
        }
    }

    protected virtual void ProcessCoin(Coin coin, int aIndex)
    {
        coin.magnetStrength = 150;
        coin.isInCurve = false;
    }

    protected override void Spawn()
    {
        PlaceCoinsOnPositions();
    }

    private void PlaceCoinsOnPositions()
    {
        // Reads cachedPositions rather than calling GetPositions, so cachedPositions must be
        // filled before Spawn runs.
        for (int i = 0; i < cachedPositions.Length; ++i)
        {
            GameObject theCoin = MainObjRecycler.InstantiateObj(prefab);
            theCoin.transform.SetParent(transform);
            theCoin.transform.localPosition = cachedPositions[i];
            Coin coinScript = theCoin.GetComponent<Coin>();
            // ProcessCoin runs before ResetCoinMagnetStatus here, and the magnet-only hide comes
            // last.
            ProcessCoin(coinScript, i);
            coinScript.ResetCoinMagnetStatus();
            if (onlyShowForMagnet)
            {
                coinScript.HideAndWaitForMagnet();
            }
        }
    }
}
