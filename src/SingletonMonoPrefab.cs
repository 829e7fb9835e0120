/*
 * Creates the instance on first read by instantiating a Resources prefab whose path is the type's
 * full name, then runs OnCreation and keeps it across scenes; scene copies are never registered.
 */
using UnityEngine;

public abstract class SingletonMonoPrefab<T> : MonoBehaviour where T : SingletonMonoPrefab<T> {

    private static T instance;

    public static T Instance {
        get {
            if ( instance == null )
            {
                instance = ( (GameObject)Instantiate( Resources.Load( typeof( T ).ToString() ) ) ).GetComponent < T >();
                instance.OnCreation();
                DontDestroyOnLoad( instance );
            }

            return instance;
        }
    }
    // attribute to know if T exists without creating it
    public static bool InstanceExists => instance != null;

    protected abstract void OnCreation();
}
