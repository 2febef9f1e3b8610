/*
 * Checks the start screen: its "Tap to play" label, that a tap loads home_scene with the main
 * menu, and that the GameTimes achievement counts that one game and still reads 1 after Restart
 * replays only start_scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    static int GameTimes() => DataCenter.Instance.GameData.achievementArray[(int)AchievementType.GameTimes].count;

    [Fact]
    public void TapToPlayOpensHomeAndCountsGameTimes()
    {
        Play("start_scene");
        Assert.Equal("Tap to play", GameObject.Find("Canvas/UIRoot/StartSceneView/txt").GetComponent<UnityEngine.UI.Text>().text);
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
        Assert.Equal("home_scene", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Canvas/UIRoot/HomeSceneMainMenuView"));
        Assert.Equal(1, GameTimes());

        Restart();
        Play("start_scene");
        Assert.Equal(1, GameTimes());
    }
}
