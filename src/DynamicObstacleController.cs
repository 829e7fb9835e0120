using System.Collections.Generic;
using UnityEngine;

public class DynamicObstacleController : MonoBehaviour
{
    public Transform myTrans;
    public MeshRenderer myRenderer;

    private Transform dynamicObj;
    private Transform player;

    private bool shouldMoveStuff = false;

    private float initialDistance;

    private DynamicObstacleInfo obstacleInfo;

    void OnEnable()
    {
        myRenderer.enabled = false;
        shouldMoveStuff = false;
        StartCoroutine("Cast");
    }

    /// <summary>
    /// Runs once per enable; shouldMoveStuff stays false until the search finds an unassigned
    /// platform.
    /// </summary>
    System.Collections.IEnumerator Cast()
    {
        //Wait approximately the time it takes the character to reach this location
        yield return new WaitForSeconds(.5f);

        //Cast and find the closest Dynamic Platform that wasn't assigned yet
        // Only 2 or 3 of these objects should exist per chunk
        RaycastHit[] hits;
        // Searches 700 units ahead along +z, so platforms behind this marker or farther away are
        // never picked.
        hits = Physics.RaycastAll(myTrans.position, Vector3.forward, 700);

        player = Controller.Instance.characterCollider.transform;

        Transform movableObj = null;
        float currentSmallestDistance = 10000;

        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            //Set the first one to the current platform
            if (hit.collider.name.Contains("Dynamic") && !hit.collider.GetComponent<DynamicObstacleInfo>().IsAssigned)
            {
                // Only z distance counts, so the nearest platform along the track wins whatever
                // its x or y.
                float distanceFromMe = Mathf.Abs(hit.collider.transform.position.z - myTrans.position.z);
                if (distanceFromMe < currentSmallestDistance)
                {
                    currentSmallestDistance = distanceFromMe;
                    movableObj = hit.collider.transform;
                    obstacleInfo = hit.collider.GetComponent<DynamicObstacleInfo>();
                }
            }
        }
        if (movableObj != null)
        {
            // Positive when the platform lies ahead; FixedUpdate starts moving it once the player
            // is closer than this gap.
            initialDistance = movableObj.position.z - myTrans.position.z;
            // Marking it assigned keeps another controller's search from claiming the same
            // platform.
            movableObj.GetComponent<DynamicObstacleInfo>().Assign(true);
            // The parent is moved, so the collider must sit on a child of the whole moving object.
            dynamicObj = movableObj.parent;
            //Edit after trial: this way muliple dynamic objs with different routes may appear on the same chunk
            //But these only move once
            shouldMoveStuff = true;
        }

    }

    void FixedUpdate()
    {

        //repetition of the character find may be unnecessary... just to be safe when imported on other projects
        if (player == null)
        {
            player = Controller.Instance.characterCollider.transform;
        }
        if (shouldMoveStuff && dynamicObj != null)
        {
            float dynamicDistanceFromMe = dynamicObj.position.z - myTrans.position.z;
            // Example: marker at z=100, player at z=70 gives 30; the platform is placed at 130,
            // mirroring the player's approach.
            float characterDistanceFromMe = myTrans.position.z - player.position.z;

            //Start moving when it's close and it hasn't started before
            if (Mathf.Abs(characterDistanceFromMe) < initialDistance)
            {
                // Called every fixed step while in range; DynamicObstacleInfo plays the sound only
                // the first time.
                obstacleInfo.StartedMoving();
                dynamicObj.position = new Vector3(dynamicObj.position.x, dynamicObj.position.y, myTrans.position.z + characterDistanceFromMe);
            }
        }
    }
}
