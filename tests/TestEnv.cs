using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host's part for each test: a fresh engine and an empty PlayerPrefs file of its own,
/// read into the game's progress as at the program's start.
/// </summary>
public static class TestEnv
{
    public static void Fresh()
    {
        Engine.Reset();
        string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        PlayerPrefs.Reload();
        GlobalPointManager.GearVR_Mode = false;
        GlobalPointManager.InitFromSave();
    }

    /// <summary>Adds an object with the given components, as a scene file would hold it.</summary>
    public static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go;
    }
}
