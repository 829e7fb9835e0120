/*
 * Looks up a scene instance on first read and runs OnCreation on it; nothing is created, persisted
 * or registered in Awake.
 */
using UnityEngine;

public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
    private static T instance;
    public static T Instance
    {
        get
        {
            // If none is found, null is returned and the next read searches again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                // Only call it when object still exists
                if (instance) instance.OnCreation();
            }

            return instance;
        }
    }
    public static bool InstanceExists => instance != null;

    protected abstract void OnCreation();
}
