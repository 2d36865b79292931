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
        PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "game-tests-prefs");
        Engine.Reset();
    }
}
