using UnityEngine;

/// <summary>
/// Singleton that makes its own object on first use and keeps it for the whole run.
/// </summary>
public class Immortal<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<T>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Only reports whether the instance exists; never creates it.
    /// </summary>
    public static bool CheckInstance()
    {
        return _instance != null;
    }
}
