/*
 * Chains BezierCurve components and samples each one at a fixed number of evenly spaced curve
 * parameters, joining the samples into one list of coin offsets. In the editor OnDrawGizmos
 * refreshes cachedPositions on every draw and shows them as yellow spheres; Spawn places one
 * recycled coin prefab, parented to this object, at each cached offset.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Writes positions on a rectirling to place coins
 */
public class CoinShapeComputerBezier : TrackObjectSpawnerOne
{
    public Vector3[] cachedPositions;
    [SerializeField]
    BezierInfo[] curves;

    [SerializeField]
    int coinCountPerCurve = 10;

    [SerializeField]
    float timeOffsetRotatorIncrement = 0.1f;

    [System.Serializable]
    public class BezierInfo
    {
        public BezierCurve curve;
        /// <summary>
        /// When false, the first and last samples of that curve are dropped, so coinCountPerCurve -
        /// 2 points are taken from it.
        /// </summary>
        public bool computeStartAndEnd = true;
    }

    // this will get the points on all curves
    public Vector3[] GetPositions()
    {
        // Returns null when there are no curves or when any entry has no curve assigned,
        // discarding points already gathered from earlier curves.
        if(curves == null || curves.Length < 1)
        {
            return null;
        }

        List<Vector3> allPoints = new List<Vector3>();

        foreach(var c in curves)
        {
            if(!c.curve)
            {
                return null;
            }

            // With coinCountPerCurve 10 the step is 1 / 9, so i = 0 to 9 samples the curve from t
            // = 0 to t = 1 inclusive; without the ends, i = 1 to 8 gives 8 points.
            float inc = 1.0f / (coinCountPerCurve - 1);

            int startIndex = 0;
            int endIndex = coinCountPerCurve;

            if(!c.computeStartAndEnd)
            {
                startIndex = 1;
                --endIndex;
            }

            for (int i = startIndex; i < endIndex; i++)
            {
                // GetPoint returns world positions of the curve's transforms, or the zero vector
                // for a curve with fewer than 3 points; they are stored unchanged and then used as
                // offsets from this object.
                allPoints.Add(c.curve.GetPoint(inc*i));
            }
        }

        return allPoints.ToArray();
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

    private void OnDrawGizmos()
    {
        // In edit mode positions are recomputed on every gizmo draw; in play mode whatever
        // cachedPositions holds is drawn.
        if (!Application.isPlaying)
            cachedPositions = GetPositions();

        if (cachedPositions == null)
            return;

        Gizmos.color = Color.yellow;
        for (int i = 0; i < cachedPositions.Length; i++)
        {
            Gizmos.DrawSphere(transform.position + cachedPositions[i], 2);
        }
    }

    private void PlaceCoinsOnPositions()
    {
        for (int i = 0; i < cachedPositions.Length; ++i)
        {
            GameObject theCoin = MainObjRecycler.InstantiateObj(prefab);
            theCoin.transform.SetParent(transform);
            theCoin.transform.localPosition = cachedPositions[i];
            Coin coinScript = theCoin.GetComponent<Coin>();
            // Unlike CoinShapeComputer, the magnet status is reset before ProcessCoin runs.
            coinScript.ResetCoinMagnetStatus();
            ProcessCoin(coinScript, i);
        }
    }
}
