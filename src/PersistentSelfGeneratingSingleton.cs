/*
 * Gives each subclass one persistent instance, found in the scene or created on an empty
 * GameObject named after the type when Instance is first read.
 */
using UnityEngine;

public class PersistentSelfGeneratingSingleton<T> : MonoBehaviour where T : PersistentSelfGeneratingSingleton<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) {
                    GameObject go = new GameObject();
                    go.name = typeof(T).ToString();
                    instance = go.AddComponent<T>();
                }
                instance.OnCreation();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    public static bool InstanceExists => instance != null;

    /// <summary>
    /// Registers the first awakened copy without calling OnCreation and destroys the GameObjects of
    /// later copies; OnCreation runs only from the getter when it fills an empty slot.
    /// </summary>
    protected virtual void Awake() {
        if (instance == null) {
            instance = this as T;
            DontDestroyOnLoad(this);
        } else {
            if (this != instance) {
                Destroy(this.gameObject);
            }
        }
    }
    protected virtual void OnCreation() { }
}
