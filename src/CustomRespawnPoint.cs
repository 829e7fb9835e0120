/*
 * Holds a respawn transform, or a flag to use the track's own respawn point, and draws a cyan
 * sphere at the transform when selected in the editor.
 */
using UnityEngine;

public class CustomRespawnPoint : MonoBehaviour
{
    public Transform respawnPoint;
    public bool useTrackRespawnPoint;

    private void OnDrawGizmosSelected()
    {
        if (!respawnPoint)
            return;
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(respawnPoint.position, 1f);
    }
}
