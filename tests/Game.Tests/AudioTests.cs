/*
 * Plays from the start scene to the home menu, turns off the setup view's music and sound
 * switches, and checks through the debug log which audio requests still appear, including after a
 * restart.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    /// <summary>
    /// Static so that one Debug.Logged subscription serves every test; the instance constructor
    /// empties it, and xUnit runs that before each test.
    /// </summary>
    static readonly List<string> log = new List<string>();
    static AudioTests() { Debug.Logged += log.Add; }
    public AudioTests() { log.Clear(); }

    static void Home()
    {
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
    }

    [Fact]
    public void SwitchesDecideWhatReachesTheDevice()
    {
        Home();
        Assert.Contains(log, l => l.StartsWith("[audio] music play home"));
        Click("Canvas/UIRoot/HomeSceneMainMenuView/setup");
        Program.Wait(0.1f);
        Assert.Contains("[audio] play tone ButtonClick", log);
        Click("Canvas/UIRoot/SetUpView/music");
        Click("Canvas/UIRoot/SetUpView/sound");
        Assert.Contains(log, l => l.StartsWith("[audio] music pause home"));
        Program.Wait(0.1f);
        // Leaves only what the back and shop clicks log while both switches are off.
        log.Clear();
        Click("Canvas/UIRoot/SetUpView/back");
        Click("Canvas/UIRoot/HomeSceneMainMenuView/shop");
        Program.Wait(0.1f);
        Assert.DoesNotContain(log, l => l.StartsWith("[audio] play"));

        Restart();
        Home();
        Assert.DoesNotContain(log, l => l.StartsWith("[audio] play") || l.StartsWith("[audio] music play"));
    }
}
