/*
 * Keeps one instance across scene loads. The first copy to wake, or the scene object found on an
 * earlier read, is registered, initialized once with OnCreation and persisted, while later copies
 * destroy their GameObjects.
 */
using UnityEngine;

public abstract class SingletonMonoPersistent<T> : MonoBehaviour where T : SingletonMonoPersistent<T>  {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                instance.OnCreation();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    public static bool InstanceExists => instance != null;

    protected abstract void OnCreation();
    
    protected virtual void Awake() {
        if (instance == null) {
            instance = this as T;
            instance.OnCreation();
            DontDestroyOnLoad(this);
        }
        else if( this != instance) {
            Destroy(gameObject);
        }
    }


}
