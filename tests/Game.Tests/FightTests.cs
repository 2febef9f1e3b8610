/*
 * Plays level 1, entered from the home map through the briefing. It checks falls, the lives shown
 * on the HUD cards, victory stats and rewards, failing and the ad revive, the pause view's
 * switches, and the victory ad's free chest. A fall is forced by moving a fighter below the stage
 * and waiting out the game's death check. Several tests disable the enemy's AI so that only the
 * test moves it, and WinIsSaved restarts to read what the profile kept.
 */
using System.Linq;
using PlatformerPro;
using QuameVik;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 1 entered from the home map: hits, lives, victory, fail and revive, pause.</summary>
public class FightTests : GameTest
{
    const string UI = "Canvas/UIRoot/", Victory = UI + "VictoryView/", Pause = UI + "FightSceneView/pause";
    static StageManager Stage => StageManager.Instance;
    static CharacterManager Player => Stage.playerTeamList[0];
    static CharacterManager Enemy => Stage.enemyTeamList[0];
    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// Card 0 holds the player's lives and card 1 the enemy's, as the first test compares.
    /// </summary>
    static string Lives(int card) => GameObject.Find(UI + "FightSceneView/cards").transform.GetChild(card).Find("PlayerInfo/lives/Text").GetComponent<Text>().text;

    /// <summary>Home map, door 1, the briefing's Start.</summary>
    static void Level1()
    {
        Play("start_scene");
        Click(UI + "StartSceneView");
        Program.Wait(1);
        // Taps the screen point (640, 324), which opens door 1's briefing after the three-second
        // wait.
        UnityEngine.Input.Tap(new Vector3(640, 324, 0));
        Program.Wait(3);
        Click(UI + "GamePassTipsView/start");
        Program.Wait(1);
    }

    /// <summary>Drops the fighter below the stage and waits for the death poll and the one-second judging.</summary>
    static void Fall(CharacterManager c)
    {
        // The drop to -20 lies well under the -13 line that the asserts use to tell a respawned
        // fighter from a fallen one.
        c.transform.position = new Vector3(0, -20, 0);
        Program.Wait(2.2f);
    }

    static void Win()
    {
        while (Enemy.LifeCount > 0) Fall(Enemy);
        Program.Wait(1.2f);
    }

    /// <summary>After a restart, level 1's coins and the open door 2 are still there.</summary>
    static void WinIsSaved()
    {
        Restart();
        Play("start_scene");
        // One win gives 100 coins and makes door 2 the current level.
        Assert.Equal(100, DataCenter.Instance.CurrentProfile.CoinCount);
        Assert.Equal(2, DataCenter.Instance.CurrentProfile.currentLevelId);
    }

    [Fact]
    public void FallsCostLivesAndTheLastKillWinsCoinsAndTheNextDoor()
    {
        Level1();
        // The enemy's AI is off so that it stays where the falls put it.
        Enemy.GetComponent<MayhemEnemy>().enabled = false;
        Fall(Player);
        Fall(Enemy);
        // The enemy lost one life, shown as 2 on its card, and the player's card matches its live
        // count.
        Assert.Equal("2", Lives(1));
        Assert.Equal(Player.LifeCount + "", Lives(0));
        Assert.True(Enemy.transform.position.y > -13 && Player.transform.position.y > -13);
        Fall(Enemy);
        Fall(Enemy);
        // The player falls on its last life in the second after the result: no second result.
        Player.LifeCount = 1;
        Player.transform.position = new Vector3(0, -20, 0);
        Program.Wait(3.2f);
        Assert.Null(GameObject.Find(UI + "FailPopupView"));
        Assert.Equal("3", Text(Victory + "stats/kill/num"));
        Assert.Equal("1", Text(Victory + "stats/dead/num"));
        // No shots were fired in this test, so the hit ratio is zero, shown with two decimals.
        Assert.Equal("0.00%", Text(Victory + "stats/hitratio/num"));
        Assert.Equal("100", Text(Victory + "coin/num"));
        Assert.Equal(100, DataCenter.Instance.CurrentProfile.CoinCount);
        Click(Victory + "home");
        Program.Wait(1);
        MapDoorItem door2 = Object.FindObjectsOfType<MapDoorItem>().First(d => d.leveNumber == 2);
        // Door 2 now uses normal door sprite index 1 from the home scene data.
        Assert.Same(DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[1], door2.protalMain.sprite);

        WinIsSaved();
    }

    [Fact]
    public void OutOfLivesFailsAndTheAdRevivesThenPauseResumesTheHud()
    {
        Level1();
        while (Player.LifeCount > 0) Fall(Player);
        Program.Wait(1.2f);
        Assert.Equal("Mission failed", Text(UI + "FailPopupView/title"));
        Assert.False(Enemy.GetComponent<MayhemEnemy>().enabled);
        Click(UI + "FailPopupView/ads");
        // Watching the ad gives back one life at once; within a second the popup closes and the
        // fighters resume.
        Assert.Equal("1", Lives(0));
        Program.Wait(1);
        Assert.Null(GameObject.Find(UI + "FailPopupView"));
        Assert.True(Player.GetComponent<Character>().enabled && Enemy.GetComponent<MayhemEnemy>().enabled);
        Assert.True(Player.transform.position.y > -13);

        Click(Pause);
        Assert.NotNull(GameObject.Find(UI + "PauseView"));
        // The pause view hides the mobile input prefab, and resume brings it back.
        Assert.Null(GameObject.Find("Canvas/Prefab_MobielInput"));
        Click(UI + "PauseView/resume");
        Program.Wait(0.1f);
        Assert.Null(GameObject.Find(UI + "PauseView"));
        Assert.Null(GameObject.Find(UI + "FailPopupView"));
        Assert.NotNull(GameObject.Find("Canvas/Prefab_MobielInput"));
        Assert.True(Player.GetComponent<Character>().enabled);
    }

    [Fact]
    public void ARevivedPlayerWinsWhenTheLastEnemyFellWithIt()
    {
        Level1();
        Enemy.GetComponent<MayhemEnemy>().enabled = false;
        while (Player.LifeCount > 1) Fall(Player);
        while (Enemy.LifeCount > 1) Fall(Enemy);
        // The player's last fall is judged first (fail), the enemy's a moment later.
        Player.transform.position = new Vector3(0, -20, 0);
        // A one-second gap means the player's fall is judged before the enemy's; after the revive,
        // the enemy's pending death still wins the level.
        Program.Wait(1);
        Fall(Enemy);
        Assert.NotNull(GameObject.Find(UI + "FailPopupView"));
        Click(UI + "FailPopupView/ads");
        Program.Wait(1.2f);
        Assert.Equal("100", Text(Victory + "coin/num"));

        WinIsSaved();
    }

    [Fact]
    public void PauseStopsFightersSwitchesMusicAndSoundAndGoesHome()
    {
        Level1();
        Click(Pause);
        Assert.False(Player.GetComponent<Character>().enabled || Enemy.GetComponent<MayhemEnemy>().enabled);
        Assert.Equal("On", Text(UI + "PauseView/music/state"));
        Click(UI + "PauseView/music");
        Click(UI + "PauseView/sound");
        Assert.Equal("Off", Text(UI + "PauseView/music/state"));
        Assert.Equal("Off", Text(UI + "PauseView/sound/state"));
        Assert.False(AudioManager.Instance.MusicStatus || AudioManager.Instance.SoundStatus);
        Click(UI + "PauseView/home");
        Program.Wait(1);
        Assert.Equal("home_scene", SceneManager.GetActiveScene().name);
        // Music stays off after returning home, so the pause view's switch holds beyond the fight
        // scene.
        Assert.False(AudioManager.Instance.MusicStatus);
    }

    [Fact]
    public void TheVictoryAdGivesExactlyOneFreeChest()
    {
        Level1();
        Win();
        // The victory ad goes home with the free chest view open, and its claim is clicked after 9
        // s.
        Click(Victory + "ads");
        Program.Wait(1);
        Assert.Equal("home_scene", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find(UI + "FreeChestView"));
        Program.Wait(9);
        Click(UI + "FreeChestView/claim");
        Program.Wait(2);

        UnityEngine.Input.Tap(new Vector3(640, 324, 0));
        Program.Wait(1);
        Click(UI + "GamePassTipsView/start");
        Program.Wait(1);
        Click(Pause);
        Click(UI + "PauseView/home");
        Program.Wait(1);
        Assert.Equal("home_scene", SceneManager.GetActiveScene().name);
        // A second trip home from a fight shows no chest, so the ad granted just one.
        Assert.Null(GameObject.Find(UI + "FreeChestView"));
    }

    [Fact]
    public void ABulletKnocksTheEnemyBack()
    {
        Level1();
        Enemy.GetComponent<MayhemEnemy>().enabled = false;
        // The fighters are four units apart at the same height and the enemy's AI is off, so only
        // the bullet moves the enemy.
        Player.transform.position = new Vector3(-3, 0, 0);
        Enemy.transform.position = new Vector3(1, 0, 0);
        Program.Wait(0.1f);
        Program.Pointer("Canvas/Prefab_MobielInput/fire", (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
        Program.Wait(0.1f);
        Program.Pointer("Canvas/Prefab_MobielInput/fire", (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
        Program.Wait(0.5f);
        Assert.True(Enemy.transform.position.x > 1.5f, "enemy at " + Enemy.transform.position);
        Assert.Equal(1, DataCenter.Instance.GameStatistic.BulletHit);
        Assert.True(Enemy.transform.Find("combo(Clone)").GetComponent<Animator>().GetBool("ComboAni"));
    }
}
