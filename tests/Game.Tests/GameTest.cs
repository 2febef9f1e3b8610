using System;
using System.IO;
using QuavaVan;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine and a fresh data folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        UnityEngine.Random.InitState(0);
        Restart();
    }

    /// <summary>Ends every object (as quitting does) and clears the UI stack, keeping the data folder.</summary>
    protected static void Restart()
    {
        PlayerLoop.Reset();
        Singleton<ContextManager>.Create();
        BaseView.isReward = false;
    }

    /// <summary>Starts the host on a scene and runs the given seconds.</summary>
    protected static void Play(string scene, float seconds = 1f)
    {
        Scenes.Start(scene);
        Program.Wait(seconds);
    }

    protected static void Click(string path) => Assert.True(Program.Click(path), "not clickable: " + path);

    public void Dispose()
    {
        PlayerLoop.Reset();
        Services.Billing.TestAnswerPaid = false;
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
