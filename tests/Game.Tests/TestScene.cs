using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty engine, with PlayerPrefs in a folder of its own.
/// </summary>
public static class TestScene
{
    public static void Reset()
    {
        PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + System.Environment.ProcessId);
        Engine.Reset();
        Scene.Hook();
    }

    /// <summary>
    /// Starts the game as the host does: a new player, or a returning one who finished the tutorial.
    /// </summary>
    public static void Start(bool returning)
    {
        Reset();
        if (returning) UserDataManager.instance.SetTutorialFinish();
        Scene.Build();
        Engine.Run(2f);
    }

    /// <summary>Runs one host command, then a frame, as the host does.</summary>
    public static void Do(string command)
    {
        Program.Run(command);
        Engine.RunFrame();
    }

    /// <summary>A returning player in the lobby, the new-season and daily-mission popups closed.</summary>
    public static void Lobby()
    {
        Start(true);
        Do("key Escape");
        Do("key Escape");
    }

    /// <summary>The texts shown under the first live active component of that type, as name=text.</summary>
    public static string Shown(string component)
    {
        Component c = Engine.Find<Component>().First(x => x.GetType().Name == component);
        return string.Join("|", c.GetComponentsInChildren<Text>().Select(t => t.gameObject.name + "=" + t.text));
    }

    public static bool IsOpen<T>() where T : Component { return Engine.Find<T>().Any(); }
}
