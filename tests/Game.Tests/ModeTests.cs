/*
 * Plays the level modes other than the normal one, starting each straight in the fight scene, and
 * checks how they are won or lost, the statistics and achievements they add, and what each
 * power-up does. StartLevel enters home, gives all seven power-ups the same stock, sets the level
 * ids to n + 1 for the zero-based map n, and loads the fight scene. The tests steer the player by
 * moving its transform, press the on-screen fire and grenade buttons through Program.Pointer, and
 * call PlayerLoop.Step frame by frame where timing matters. Several finish with Restart to check
 * that counts were saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The other level modes (boss, bombs only, bonus, target) and the power-ups, each started from the home scene as a map door starts it.</summary>
public class ModeTests : GameTest
{
    const string Fire = "Canvas/Prefab_MobielInput/fire";
    /// <summary>
    /// This is read again on every use, since each loaded fight scene builds a new player team.
    /// </summary>
    static CharacterManager player => StageManager.Instance.playerTeamList[0];

    /// <summary>Home, then level n's map data and the fight scene, as the briefing's Start loads it.</summary>
    static void StartLevel(int n, int stock = 0)
    {
        Play("start_scene");
        Click("Canvas/UIRoot/StartSceneView");
        Program.Wait(1);
        for (int i = 0; i < 7; i++)
        {
            // The stock is written into the config array and also passed through ChangePropsCount
            // for each of the seven types.
            DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[i].count = stock;
            DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, (PowerUpPropsType)i, stock);
        }
        // Level id and fight level are n + 1 while map data takes n, so the map index is
        // zero-based and the ids are one-based.
        DataCenter.Instance.CurrentProfile.currentLevelId = n + 1;
        DataCenter.Instance.InitMapData(n);
        DataCenter.Instance.CurrentProfile.CurrentFightLevel = n + 1;
        SceneLoader.Instance.LoadFightScene();
        Program.Wait(1);
    }

    /// <summary>Puts the player's feet just under a box so its hurt box overlaps it, and runs a few frames.</summary>
    static void Touch(Transform box)
    {
        // Half a unit below the box centre; the short wait lets the collision register.
        player.transform.position = box.position - new Vector3(0, 0.5f, 0);
        Program.Wait(0.1f);
    }

    static int Stock(PowerUpPropsType t) => DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray[(int)t].count;
    static int Achievement(AchievementType t) => DataCenter.Instance.GameData.achievementArray[(int)t].count;

    [Fact]
    public void BossLevelIsWonAndCountsTheBossKill()
    {
        StartLevel(6);
        // Nine boss kills earlier in this session: the tenth also gives DemonHunter.
        DataCenter.Instance.GameStatistic.KillBoss = 9;
        CharacterManager boss = Assert.Single(StageManager.Instance.enemyTeamList);
        Assert.True(boss.IsBoss);
        Assert.Equal("boss(Clone)", boss.name);
        // The boss starts with five lives; each time it is placed at (0, -14), it loses one life
        // within 2.1 seconds, and the victory view appears only after the last one.
        for (int life = 5; life > 0; life--)
        {
            Assert.Null(GameObject.Find("Canvas/UIRoot/VictoryView"));
            boss.transform.position = new Vector3(0, -14, 0);
            Program.Wait(2.1f);
            Assert.Equal(life - 1, boss.LifeCount);
        }
        Program.Wait(1);
        Assert.NotNull(GameObject.Find("Canvas/UIRoot/VictoryView"));
        // KillBoss goes from 9 to 10, BountyHunter reads the same 10, and the level id moves past
        // level 7 to 8.
        Assert.Equal(10, DataCenter.Instance.GameStatistic.KillBoss);
        Assert.Equal(10, Achievement(AchievementType.BountyHunter));
        Assert.Equal(1, Achievement(AchievementType.DemonHunter));
        Assert.Equal(8, DataCenter.Instance.CurrentProfile.currentLevelId);
    }

    [Fact]
    public void BonusBoxesFillTheStockAndTheClockClearsTheLevel()
    {
        StartLevel(4);
        var eaten = new List<PowerUpPropsType>();
        StageManager.Instance.OnPowerUpEat += eaten.Add;
        // Each wave has four boxes, all touched; moving the player away and waiting 1.1 seconds
        // brings up the second wave.
        for (int wave = 0; wave < 2; wave++)
        {
            BonusProps[] boxes = UnityEngine.Object.FindObjectsOfType<BonusProps>();
            Assert.Equal(4, boxes.Length);
            foreach (BonusProps b in boxes) Touch(b.transform);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<BonusProps>());
            player.transform.position = new Vector3(-8, 0, 0);
            Program.Wait(1.1f);
        }
        Assert.Equal(8, eaten.Count);
        // An eaten MAX counts as a box that gave no power-up; for every other type the stock must
        // equal the number eaten, starting from zero.
        List<PowerUpPropsType> got = eaten.Where(t => t != PowerUpPropsType.MAX).ToList();
        Assert.NotEmpty(got);
        Assert.All(got, t => Assert.Equal(got.Count(x => x == t), Stock(t)));
        Assert.Equal(got.Count(x => x == PowerUpPropsType.Shield) + "", GameObject.Find("Canvas/UIRoot/FightSceneView/powerups/shield/num").GetComponent<UnityEngine.UI.Text>().text);

        // After 28 more seconds the clock runs out; the fail popup shows, yet currentLevelId is 6,
        // so the level counts as cleared.
        Program.Wait(28);
        Assert.NotNull(GameObject.Find("Canvas/UIRoot/FailPopupView"));
        Assert.Equal(6, DataCenter.Instance.CurrentProfile.currentLevelId);

        Restart();
        Play("start_scene");
        Assert.All(got, t => Assert.Equal(got.Count(x => x == t), Stock(t)));
        Assert.Equal(6, DataCenter.Instance.CurrentProfile.currentLevelId);
    }

    [Fact]
    public void HittingEveryTargetWins()
    {
        StartLevel(7, 1);
        var errors = new List<string>();
        // Only lines starting with "Exception" are kept, so the check covers the grenade and
        // add-life steps only.
        Action<string> log = l => { if (l.StartsWith("Exception")) errors.Add(l); };
        Debug.Logged += log;
        // A grenade's blast shakes the camera, which then follows the pushed player again.
        const string Grenade = "Canvas/Prefab_MobielInput/grenade";
        Program.Pointer(Grenade, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
        Program.Wait(0.1f);
        Program.Pointer(Grenade, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PlatformerPro.GrenadeProjectile>());
        while (UnityEngine.Object.FindObjectsOfType<PlatformerPro.GrenadeProjectile>().Length > 0) PlayerLoop.Step();
        Program.Wait(0.6f);
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x, 0.5f);
        Program.Wait(0.6f);
        // Add life works with no fighter card.
        Click("Canvas/UIRoot/FightSceneView/powerups/addlife");
        // With a stock of 1, add life takes the player to four lives and counts one power-up used.
        Assert.Equal(4, player.LifeCount);
        Assert.Equal(1, DataCenter.Instance.GameStatistic.Props);
        Debug.Logged -= log;
        Assert.Empty(errors);
        // The waves hold 4, 4 and 2 targets; each target is shot from 2.5 units left and one unit
        // below it.
        foreach (int wave in new[] { 4, 4, 2 })
        {
            Target[] targets = UnityEngine.Object.FindObjectsOfType<Target>();
            Assert.Equal(wave, targets.Length);
            foreach (Target t in targets)
            {
                player.transform.position = t.transform.position + new Vector3(-2.5f, -1, 0);
                Program.Pointer(Fire, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
                // Fire is held for at most 180 frames, stopping early once Unity's null check
                // reports the target destroyed.
                for (int i = 0; i < 180 && t != null; i++) PlayerLoop.Step();
                Program.Pointer(Fire, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
                Assert.True(t == null);
            }
            Assert.Null(GameObject.Find("Canvas/UIRoot/VictoryView"));
            Program.Wait(1.1f);
        }
        // Ten hits match the ten targets, and victory moves the level id to 9.
        Assert.Equal(10, DataCenter.Instance.GameStatistic.BulletHit);
        Program.Wait(1.1f);
        Assert.NotNull(GameObject.Find("Canvas/UIRoot/VictoryView"));
        Assert.Equal(9, DataCenter.Instance.CurrentProfile.currentLevelId);
    }

    [Fact]
    public void BombsOnlyFireButtonThrowsGrenadesWhoseBlastPushesEnemies()
    {
        StartLevel(2);
        const string Grenade = "Canvas/Prefab_MobielInput/grenade";
        // Bombs-only levels have no fire button and disable the gun's shoot attack.
        Assert.Null(GameObject.Find(Fire));
        Assert.False(player.GetComponentInChildren<PlatformerPro.BasicAttack_GunShoot>().enabled);
        CharacterManager enemy = StageManager.Instance.enemyTeamList[0];
        // With enemy AI off, only the blast can move the enemy, which starts at x 3 and must end
        // past x 8.
        foreach (CharacterManager e in StageManager.Instance.enemyTeamList) e.GetComponent<PlatformerPro.MayhemEnemy>().enabled = false;
        player.transform.position = new Vector3(-6, 0, 0);
        enemy.transform.position = new Vector3(3, 0, 0);
        Program.Wait(0.5f);
        Program.Pointer(Grenade, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
        Program.Wait(0.1f);
        Program.Pointer(Grenade, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PlatformerPro.GrenadeProjectile>());
        Program.Wait(2);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<PlatformerPro.GrenadeProjectile>());
        Assert.True(enemy.transform.position.x > 8, "pushed to " + enemy.transform.position);

        // Three grenades of the player's count for Bomberman, shown and saved after going home.
        for (int i = 0; i < 2; i++)
        {
            Program.Pointer(Grenade, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
            Program.Wait(0.1f);
            Program.Pointer(Grenade, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
            Program.Wait(1);
        }
        Click("Canvas/UIRoot/FightSceneView/pause");
        Click("Canvas/UIRoot/PauseView/home");
        Program.Wait(1);
        Click("Canvas/UIRoot/HomeSceneMainMenuView/achievement");
        Assert.Equal("3", GameObject.Find("Canvas/UIRoot/AchievementPopupView/list").transform.GetChild((int)AchievementType.Bomberman).Find("Image/Text").GetComponent<UnityEngine.UI.Text>().text);
        Restart();
        Play("start_scene");
        Assert.Equal(3, Achievement(AchievementType.Bomberman));
    }

    /// <summary>
    /// The name of the clip that overrides "shoot" in the held gun's animator; it changes when the
    /// player holds a different gun.
    /// </summary>
    static string Gun => ((AnimatorOverrideController)player.GetComponentInChildren<GunItem>().GetComponent<Animator>().runtimeAnimatorController)["shoot"].name;

    /// <summary>Runs frames until a box whose sprite passes the test is in the scene.</summary>
    static Props WaitForBox(Func<string, bool> sprite)
    {
        // The search gives up after 900 frames and throws, so a box that never spawns fails the
        // test rather than stalling it.
        for (int i = 0; i < 900; i++)
        {
            Props p = UnityEngine.Object.FindObjectsOfType<Props>().FirstOrDefault(b => sprite(b.profileSpriteRenderer.sprite.name));
            if (p != null) return p;
            PlayerLoop.Step();
        }
        throw new Exception("no box");
    }

    [Fact]
    public void BoxesAndHudButtonsGivePowerUpsForTheirTime()
    {
        // Every type starts with a stock of 2; one is used from the HUD at each of the two click
        // rounds below, which leaves 0 after the restart.
        StartLevel(0, 2);
        foreach (CharacterManager e in StageManager.Instance.enemyTeamList) e.GetComponent<PlatformerPro.MayhemEnemy>().enabled = false;
        Vector3 safe = new Vector3(-4.5f, 0, 0);
        player.transform.position = safe;
        var ended = new List<(PowerUpPropsType, float)>();
        StageManager.Instance.OnPowerUpEnd += t => ended.Add((t, Time.time));
        PowerUpPropsConfig config = DataCenter.Instance.GameData.PowerUpPropsConfig;

        string gun = Gun;
        // A gun box swaps the gun, which shows as a different shoot clip.
        Touch(WaitForBox(s => s == config.propBoxSprite.name).transform);
        Assert.NotEqual(gun, Gun);

        Props box = WaitForBox(s => s.StartsWith("pu_"));
        // Power-up boxes use sprites starting with "pu_"; the type is the config index whose
        // profile sprite matches the box.
        var type = (PowerUpPropsType)Array.FindIndex(config.powerUpPropsArray, c => c.profileSprite.name == box.profileSpriteRenderer.sprite.name);
        Touch(box.transform);
        float t0 = Time.time;
        player.transform.position = safe;
        Assert.Equal(type, player.currentPropsType);
        Assert.Equal(1, DataCenter.Instance.GameStatistic.Props);
        // Over by then, so the same power-up from the HUD below starts afresh.
        Program.Wait(config.powerUpPropsArray[(int)type].activeTime + 0.5f);
        Assert.Equal(type, Assert.Single(ended).Item1);
        // The end event fires once, between activeTime and activeTime + 1.1 seconds after pickup.
        Assert.InRange(ended[0].Item2 - t0, config.powerUpPropsArray[(int)type].activeTime, config.powerUpPropsArray[(int)type].activeTime + 1.1f);

        var ground = player.GetComponent<PlatformerPro.GroundMovement_MultiIdle>();
        var air = player.GetComponent<PlatformerPro.AirMovement_DoubleJump>();
        SpriteRenderer trunk = player.transform.Find("character/trunk").GetComponent<SpriteRenderer>();
        float speed = ground.speed, scale = player.transform.localScale.x;
        int lives = player.LifeCount;
        Transform body = player.transform.Find("character");
        Vector3 stood = body.position;
        const string Hud = "Canvas/UIRoot/FightSceneView/powerups/";
        string[] buttons = { "speedup", "jetpack", "shield", "addlife", "minimize", "threejump", "transparent" };
        // All seven HUD power-ups are used together; then the checks cover double speed, jetpack,
        // shield, an extra life, a 0.7 scale with the body kept within half a unit of where it
        // stood, three double jumps, and the trunk moved to the Background layer.
        foreach (string b in buttons) Click(Hud + b);
        Assert.Equal(2 * speed, ground.speed);
        Assert.True(player.ActiveJetpack);
        Assert.NotNull(player.transform.Find("shield(Clone)"));
        Assert.Equal(lives + 1, player.LifeCount);
        Assert.Equal(0.7f * scale, player.transform.localScale.x, 5);
        Assert.True(Vector3.Distance(stood, body.position) < 0.5f, "minimized body at " + body.position);
        Assert.Equal(3, air.maxDoubleJumpCount);
        Assert.Equal("Background", trunk.sortingLayerName);
        foreach (string b in buttons)
        {
            // While a power-up is active its button refuses clicks, and its count has dropped from
            // 2 to 1.
            Assert.False(Program.Click(Hud + b));
            Assert.Equal("1", GameObject.Find(Hud + b + "/num").GetComponent<UnityEngine.UI.Text>().text);
        }
        // A second add life while the first one's timer runs (a box picked up) still gives its life.
        player.OnCollectPowerUp(PowerUpPropsType.AddLife);
        Assert.Equal(lives + 2, player.LifeCount);

        // After 11.5 seconds every effect has reverted, the body is back at local zero and each
        // button can be clicked again.
        Program.Wait(11.5f);
        Assert.Equal(speed, ground.speed);
        Assert.False(player.ActiveJetpack);
        Assert.Null(player.transform.Find("shield(Clone)"));
        Assert.Equal(scale, player.transform.localScale.x, 5);
        Assert.Equal(Vector3.zero, body.localPosition);
        Assert.Equal(2, air.maxDoubleJumpCount);
        Assert.Equal("Player0", trunk.sortingLayerName);
        foreach (string b in buttons) Assert.True(Program.Click(Hud + b));

        // The picked-up gun, emptied, is thrown away; the thrown copy is gone 5 seconds later.
        Program.Pointer(Fire, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
        // Fire is held for up to 900 frames, until the emptied picked-up gun is thrown as a
        // ThrowGun.
        for (int i = 0; i < 900 && UnityEngine.Object.FindObjectsOfType<ThrowGun>().Length == 0; i++) PlayerLoop.Step();
        Program.Pointer(Fire, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ThrowGun>());
        Program.Wait(5.1f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ThrowGun>());

        Restart();
        Play("start_scene");
        for (int i = 0; i < 7; i++) Assert.Equal(0, Stock((PowerUpPropsType)i));
    }
}
