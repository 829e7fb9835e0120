using UnityEngine;

/// <summary>
/// Finds a scene object, then a Resources prefab, then creates an empty object.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) {
                    GameObject prefab = Resources.Load(typeof(T).ToString()) as GameObject;
                    if (prefab) {
                        instance = Instantiate(prefab).GetComponent<T>();
                    }
                    if (prefab == null || instance == null) {
                        GameObject go = new GameObject();
                        go.name = typeof(T).ToString();
                        instance = go.AddComponent<T>();
                    }
                    // Instantiate and AddComponent run Awake, which has already called OnCreation.
                } else {
                    // A scene object read before its own Awake gets OnCreation here; Awake then
                    // skips it.
                    instance.OnCreation();
                }
                // Runs on whatever was found or made.
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    public static bool InstanceExists => instance != null;

    protected virtual void Awake() {
        if (instance == null) {
            instance = this as T;
            instance.OnCreation();
            DontDestroyOnLoad(this);
        } else {
            if (this != instance) {
                Destroy(this.gameObject);
            }
        }
    }
    protected virtual void OnCreation() { }

}
