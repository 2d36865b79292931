// Stand-in for Firebase Analytics: prints each event and user property.
using UnityEngine;

/// <summary>
/// Events reach only the Unity log, never Firebase.
/// </summary>
public class FireBaseHighscore : MonoBehaviourSingleton<FireBaseHighscore>
{
    public void LogEvent(string name)
    {
        Debug.Log("Analytics event " + name);
    }

    public void LogEvent(string name, string paramName, int value)
    {
        Debug.Log("Analytics event " + name + " " + paramName + "=" + value);
    }

    public void SetUserProperty(string name, string value)
    {
        Debug.Log("Analytics user property " + name + "=" + value);
    }
}
