using System.IO;
using UnityEngine;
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
}
