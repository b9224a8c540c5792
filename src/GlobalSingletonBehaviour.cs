using UnityEngine;

/// <summary>
/// An app-wide singleton: I uses the scene's instance, or creates one when there is none.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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

            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return instance;
        }
    }
}
