using UnityEngine;

/// <summary>
/// A per-scene singleton: I finds the scene's instance and caches it until it is destroyed.
/// </summary>
public class LocalSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T I
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            return instance;
        }
    }

    public static bool Inited => I != null;
}
