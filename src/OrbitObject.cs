/*
 * Moves each object in orbitedObjects around a closed path built from this object's children,
 * evenly spaced along it. Start has to run before FixedUpdate: it fills pathPercents and builds
 * circlePath from the children's world positions. FixedUpdate then places each object at its
 * percent and turns it to face a point slightly ahead.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class OrbitObject : MonoBehaviour {

    public GameObject[] orbitedObjects;
    float[] pathPercents;
    List<Vector3> circlePath = new List<Vector3>();

    private void FixedUpdate() {
        if (orbitedObjects != null) {
            for (int i = 0; i < orbitedObjects.Length; i++) {
                if (orbitedObjects[i] != null) {
                    // Wraps back to the path start once an object reaches 1.
                    if (pathPercents[i] >= 1f) {
                        pathPercents[i] = 0;
                    }
                    iTween.PutOnPath(orbitedObjects[i].transform, circlePath.ToArray(), pathPercents[i]);
                    // Faces the point 0.05 further along, so the object points in its direction of
                    // travel.
                    orbitedObjects[i].transform.LookAt(iTween.PointOnPath(circlePath.ToArray(), pathPercents[i] + 0.05f));
                    // Each step advances 0.0005, so one full lap takes 2000 fixed steps.
                    pathPercents[i] += 0.0005f;
                }
            }
        }
    }

    void Start() {
        Transform[] placeHolders = new Transform[transform.childCount];
        pathPercents = new float[orbitedObjects.Length];
        float startPercent = 0;
        for (int i = 0; i < orbitedObjects.Length; i++) {
            pathPercents[i] = startPercent;
            // Staggers start positions; with four objects they begin at 0, 0.25, 0.5 and 0.75.
            startPercent += (1f / orbitedObjects.Length);
        }
        for (int i = 0; i < transform.childCount; i++) {
            placeHolders[i] = transform.GetChild(i);
        }
        // Names compare as strings, so zero-padded child names keep numeric order.
        Transform[] placeHoldersSorted = placeHolders.OrderBy(placeHolder => placeHolder.name).ToArray();
        for (int i = 0; i < placeHoldersSorted.Length; i++) {
            // Positions are captured once here, so children moved later do not change the path.
            circlePath.Add(new Vector3(placeHoldersSorted[i].position.x, placeHoldersSorted[i].position.y, placeHoldersSorted[i].position.z));
        }        
    }
}
