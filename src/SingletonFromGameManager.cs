/*
 * Resolves a per-type instance that lives in the scene or under OperationalManager, without
 * persisting it or destroying duplicates; OnCreation runs once when the slot is first filled.
 */
using UnityEngine;

public class SingletonFromGameManager<T> : MonoBehaviour where T : SingletonFromGameManager<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                // A scene object read before its own Awake gets OnCreation here; Awake then skips it.
                if (instance != null) {
                    instance.OnCreation();
                } else {
                    // Fallback: searches OperationalManager's own object and its active children.
                    OperationalManager om = UnitySingleton<OperationalManager>.Instance;
                    instance = om.gameObject.GetComponentInChildren<T>();
                    if (instance == null) {
                        // Instance stays null, so each later read repeats the search and logs
                        // again.
                        Debug.LogError("!! OperationalManager does not have child of type: "+typeof(T).ToString()+" !!");
                    } else {
                        instance.OnCreation();
                    }
                }
            }
            return instance;
        }
    }

    public static bool InstanceExists => instance != null;

    /// <summary>
    /// Only the first copy to wake registers, and later copies are left as they are.
    /// </summary>
    protected virtual void Awake() {
        if (instance == null) {
            instance = this as T;
            instance.OnCreation();
        }
    }
    protected virtual void OnCreation() {}
}
