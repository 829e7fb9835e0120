/*
 * Replaces this object with a fresh instance of originalPrefab under the same parent and local
 * pose. The new instance gets exactly one NestedPrefab pointing at the same prefab, which is
 * returned. A missing prefab gives a warning and null. The old object is not destroyed here.
 */
using UnityEngine;

public class NestedPrefab : MonoBehaviour {
	
    public GameObject originalPrefab; // assigned when object placed in editor
	// Function gets called in the editor to replace the old gameobject with a new one
	public NestedPrefab Replace() {

        if (originalPrefab == null) {
            Debug.LogWarningFormat("Object {0} has no OriginalPrefab reference", transform.NameWithPath());
            return null;
        }

        Debug.LogFormat("Replace old {0} with new {1}", this.name, originalPrefab.name);
        // The instance is created under the parent, then its local position and rotation are
        // copied so it matches this object's local pose.
        GameObject newGo = Instantiate(originalPrefab, transform.parent, true);
        newGo.transform.parent = transform.parent;
        newGo.transform.localPosition = transform.localPosition;
        newGo.transform.localRotation = transform.localRotation;
        // Instantiate appends (Clone) to the name, so the prefab's own name is restored.
        newGo.name = originalPrefab.name;
        NestedPrefab nestedPrefab = newGo.GetComponent<NestedPrefab>();
        
        if(nestedPrefab) {
            Debug.LogWarningFormat("Prefab {0} should not have any NestedPrefab Component attached ! Destroying NestedPrefab component on {1}", originalPrefab.name, nestedPrefab.name);
            // Removes the component immediately, so the instance carries only the fresh one added
            // next.
            DestroyImmediate(nestedPrefab);
        }
        NestedPrefab freshNestedPrefab = newGo.AddComponent<NestedPrefab>();
        freshNestedPrefab.originalPrefab = originalPrefab;
        return freshNestedPrefab;
	}

}
