using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app in the engine stand-in for a test, with its own empty data folder.
/// </summary>
public static class TestApp
{
    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "anatomy-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Runs frames until no transition holds the GUI's input.
    /// </summary>
    public static void Settle()
    {
        EngineHost.Step(3);
        Assert.True(EngineHost.RunUntil(() => GUIMisc.interactable && !UIAnimator.instance.isAnimating));
    }

    /// <summary>
    /// Launches as the example does (on the given screen) and runs frames until the anatomy has loaded.
    /// </summary>
    public static void Start(string dataPath = null, int width = 2048, int height = 1536, float dpi = 264)
    {
        StartScene.Launch(dataPath ?? NewDataPath(), width, height, dpi);
        Assert.True(EngineHost.RunUntil(() => SystemLoader.instance != null && SystemLoader.instance.isLoadComplete));
        EngineHost.Step(2);
    }
}
