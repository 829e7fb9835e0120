using UnityEngine;

/// <summary>
/// Singleton loaded from a Resources prefab named after the type and kept across scenes.
/// </summary>
public abstract class CustomSingleton<T> : MonoBehaviour where T : CustomSingleton<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                // Resources.Load uses the full type name, so the prefab path must match it.
                // Instantiate runs Awake, which sets the instance and calls OnCreation.
                instance = ((GameObject)Instantiate(Resources.Load(typeof(T).ToString()))).GetComponent<T>();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    public static bool InstanceExists => instance != null;

    protected abstract void OnCreation();

    private void Awake() {
        // A later copy in a scene destroys its whole object, keeping the first instance.
        if (instance != null) {
            Destroy(gameObject); // don't create more and destroy for sinle instance at the beginning
            return;
        }
        instance = this as T;
        instance.OnCreation();
        DontDestroyOnLoad(instance);
    }

}
