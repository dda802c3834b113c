using UnityEngine;

/// <summary>
/// The T in the scene, found again once the held one is destroyed; without one, a new GameObject
/// gets a T. Defines no Awake or Start, so subclasses keep their own.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T sInstance;

    public static T Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<T>();
            }

            if (sInstance == null)
            {
                sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return sInstance;
        }
    }

    public static T I
    {
        get { return Instance; }
    }
}
