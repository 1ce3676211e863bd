using UnityEngine;

/// <summary>
/// A component of which the scene holds one: the first one awake becomes the instance, or the one
/// found in the scene when the instance is asked for before any is awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
            instance = this as T;
    }
}
