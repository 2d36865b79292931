// Stand-in for Google Play Games services (sign-in, cloud save, achievements): sign-in always
// succeeds and the cloud save is a file beside the PlayerPrefs.
using System;
using System.IO;
using UnityEngine;

public class GooglePlayGame : MonoBehaviourSingleton<GooglePlayGame>
{
    bool login;

    string SavePath
    {
        get { return Path.Combine(PlayerPrefs.Folder, "cloudsave.txt"); }
    }

    public bool IsLogin()
    {
        return login;
    }

    public void InitializeGPGS(Action<bool> result)
    {
        Debug.Log("GooglePlayGame sign-in");
        login = true;
        result(true);
    }

    public void LogoutGPGS()
    {
        Debug.Log("GooglePlayGame sign-out");
        login = false;
    }

    public void ShowAchievementUI()
    {
        Debug.Log("GooglePlayGame ShowAchievementUI");
    }

    public void SaveGameData(string data, Action<int> result)
    {
        Debug.Log("GooglePlayGame SaveGameData: " + data.Length + " characters to " + SavePath);
        File.WriteAllText(SavePath, data);
        result(1);
    }

    public void LoadGameData(Action<string> result)
    {
        string data = File.Exists(SavePath) ? File.ReadAllText(SavePath) : null;
        Debug.Log("GooglePlayGame LoadGameData: " + (data == null ? "no save" : data.Length + " characters"));
        result(data);
    }
}
