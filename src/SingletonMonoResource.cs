/*
 * Returns the component on a Resources prefab named after the type, without instantiating it or
 * calling any setup.
 */
using UnityEngine;

public class SingletonMonoResource<T> : MonoBehaviour where T : SingletonMonoResource<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = Resources.Load<T>(typeof(T).ToString());
            }
            return instance;
        }
    }
}
