using UnityEngine;

/// <summary>
/// Scene singleton: instance is looked up among the live objects on first use (a subclass counts).
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
                _instance = Object.FindObjectOfType<T>();
            return _instance;
        }
    }

    public static bool IsInstance()
    {
        return instance != null;
    }

    protected void Awake()
    {
        if (_instance == null)
            _instance = this as T;
    }
}
