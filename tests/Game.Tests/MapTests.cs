/*
 * Tests the home map's level doors: door sprites show which level is open, a tap on a locked door
 * does nothing, and a tap on an open door opens the briefing, first walking the character there if
 * needed. Door looks a door up by leveNumber, and Tap turns its world position into a screen point
 * through the main camera. Raising currentLevelId before Restart unlocks the next door, because
 * Restart ends objects as quitting does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    static MapDoorItem Door(int level) => Object.FindObjectsOfType<MapDoorItem>().First(d => d.leveNumber == level);
    static Vector3 Hero => GameObject.Find("home_map/character").transform.position;
    static bool TipsOpen => GameObject.Find("Canvas/UIRoot/GamePassTipsView") != null;

    static void Home()
    {
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
    }

    static void Tap(int level) => Input.Tap(Camera.main.WorldToScreenPoint(Door(level).transform.position));

    [Fact]
    public void DoorsOpenTheBriefingAndWalkToTheLevel()
    {
        Home();
        HomeSceneInfo info = DataCenter.Instance.GameData.homeSceneInfoObject;
        // On a fresh profile only door 1 uses the open sprite, so tapping door 2 leaves the
        // briefing closed.
        Assert.Same(info.normalDoorSprites[1], Door(1).protalMain.sprite);
        Assert.Same(info.normalDoorSprites[0], Door(2).protalMain.sprite);
        Tap(2);
        Program.Wait(1);
        Assert.False(TipsOpen);
        Tap(1);
        Program.Wait(1);
        Assert.True(TipsOpen);
        Assert.Equal("level0", DataCenter.Instance.CurrentMapData.name);

        DataCenter.Instance.CurrentProfile.currentLevelId = 2;
        Restart();
        Home();
        Vector3 start = Hero;
        Tap(2);
        // Half a second in, the hero is walking and the briefing is not yet open; it opens after
        // arriving.
        Program.Wait(0.5f);
        Assert.NotEqual(start, Hero);
        Assert.False(TipsOpen);
        Program.Wait(1);
        Assert.True(TipsOpen);
        Assert.Equal(2, DataCenter.Instance.CurrentProfile.CurrentFightLevel);

        // After a restart the character already stands at door 2: the tap still picks level 2 to fight.
        Restart();
        Home();
        Tap(2);
        Program.Wait(1);
        Assert.Equal("level1", DataCenter.Instance.CurrentMapData.name);
        Assert.Equal(2, DataCenter.Instance.CurrentProfile.CurrentFightLevel);
    }
}
