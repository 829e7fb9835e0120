using UnityEngine;

/// <summary>
/// Computes Vector3 points on a bezier curve defined by transforms
/// </summary>
public class BezierCurve : MonoBehaviour 
{
    /// <summary>
    /// All the curve points.
    /// </summary>
    public Transform[] points;
    public float increment = 0.05f; // must be between 0 and 1

    public Vector3 GetPoint(float aT)
    {
        // Fewer than three control points yields the origin rather than a curve.
        if(points == null || points.Length < 3)
            return Vector3.zero;

        Vector3[] newP = new Vector3[points.Length - 1]; // this is n - 1

        for (int i = 0; i < newP.Length; i++)
        {
            if(points[i] == null)
            {
                Debug.LogWarning("null Transform for bezier");
                return Vector3.zero;
            }

            // First reduction step: n points become n - 1 lerped points; the loops below repeat
            // the De Casteljau reduction.
            newP[i] = Vector3.Lerp(points[i].position, points[i + 1].position, aT);
        }

        // Each pass reduces the points still in use by one, until newP[0] alone is left.
        for (int j = newP.Length - 1; j > 0; j--)
        {
            for (int i = 0; i < j; i++)
            {
                newP[i] = Vector3.Lerp(newP[i], newP[i + 1], aT);
            }
        }

        return newP[0];// this returns a point that doen T percent on the curve
    }

    private void OnDrawGizmos()
    {
        if (points == null || points.Length < 3)
            return;

        Gizmos.color = Color.red;

        foreach (Transform t in points)
        {
            if(t) // check if not null
                Gizmos.DrawSphere(t.position, 1f);
        }

        Gizmos.color = Color.cyan;

        // A zero or negative step would loop forever below, so it is forced to 0.1.
        if (increment <= 0)
            increment = 0.1f;

        for (float i = 0; i < 1; i += increment)
        {
            Gizmos.DrawSphere(GetPoint(i), 0.3f);
        }
    }
}
