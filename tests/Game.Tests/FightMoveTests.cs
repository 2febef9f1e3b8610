using System;
using System.Collections.Generic;
using System.Linq;
using PlatformerPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Fight scene started directly (level 0 through TestSuite): the joystick and the fire button drive the player.</summary>
public class FightMoveTests : GameTest
{
    const string Stick = "Canvas/Prefab_MobielInput/joystick", Fire = "Canvas/Prefab_MobielInput/fire";
    static Transform player => StageManager.Instance.playerObj.transform;
    static Character body => player.GetComponent<Character>();

    /// <summary>Level 0 with its enemies held still (as the pause view holds them), so only the player moves.</summary>
    static void StartFight()
    {
        Play("fight_scene", 1);
        foreach (CharacterManager e in StageManager.Instance.enemyTeamList) e.GetComponent<MayhemEnemy>().enabled = false;
        Program.Wait(0.5f);
    }

    /// <summary>Holds the stick at (dx,dy) for the given seconds and returns the highest y reached.</summary>
    static float Hold(float dx, float dy, float seconds)
    {
        Program.Drag(Stick, dx, dy, false);
        float top = player.position.y;
        for (int i = 0; i < seconds * 60; i++) { PlayerLoop.Step(); top = Math.Max(top, player.position.y); }
        Program.Release(Stick);
        return top;
    }

    [Fact]
    public void StickMovesAndJumpsAndFireButtonShoots()
    {
        StartFight();
        float x0 = player.position.x;
        Hold(100, 0, 1);
        Assert.True(player.position.x > x0 + 3, "moved right: " + x0 + " -> " + player.position.x);
        float x1 = player.position.x;
        Program.Wait(1);
        Assert.Equal(x1, player.position.x, 3);
        Assert.True(body.Grounded);

        float y0 = player.position.y;
        var shown = new List<AnimationState>();
        body.ChangeAnimationState += (s, e) => { if (e.State == AnimationState.JUMP || e.State == AnimationState.DOUBLE_JUMP) shown.Add(e.State); };
        float jump = Hold(0, 100, 0.3f);
        while (body.Velocity.y > 0) PlayerLoop.Step();
        float doubleJump = Hold(0, 100, 0.3f);
        Program.Wait(1.5f);
        Assert.InRange(jump - y0, 1.5f, 2.5f);
        Assert.True(doubleJump > jump + 1.5f, "double jump from " + jump + " to " + doubleJump);
        Assert.True(body.Grounded && player.position.y >= y0, "landed at " + player.position.y);
        Assert.Equal(new[] { AnimationState.JUMP, AnimationState.DOUBLE_JUMP }, shown);
        // Up held through a whole jump and the landing jumps once.
        Assert.InRange(Hold(0, 100, 1.5f) - y0, 1.5f, 2.5f);

        Program.Pointer(Fire, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
        Program.Wait(0.4f);
        Program.Pointer(Fire, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
        Bullet[] flying = UnityEngine.Object.FindObjectsOfType<Bullet>().Where(b => b.RigidBody2D.velocity.x > 0).ToArray();
        Assert.NotEmpty(flying);
        Assert.All(flying, b => Assert.True(b.transform.position.x > player.position.x + 1));
        Program.Wait(1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bullet>());
    }

    [Fact]
    public void WalkingOffTheStageCostsALifeAndRespawns()
    {
        StartFight();
        Hold(-100, 0, 3);
        Assert.True(player.position.y < 0, "fell off at " + player.position);
        Program.Wait(4);
        Assert.Equal(2, player.GetComponent<CharacterManager>().LifeCount);
        Assert.Equal("2", GameObject.Find("Canvas/UIRoot/FightSceneView/cards").transform.GetChild(0).Find("PlayerInfo/lives/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(body.Grounded && player.position.y >= 0 && player.position.x > -12, "respawned at " + player.position);
    }

    [Fact]
    public void AnEnemyStandingStillSetsOffTowardsItsTarget()
    {
        StartFight();
        Transform enemy = StageManager.Instance.enemyTeamList[0].transform;
        // The player on the top platform is out of reach, so the enemy has nothing to do.
        player.position = new Vector3(0, 7.8f, 0);
        enemy.position = new Vector3(-2.5f, 0, 0);
        enemy.GetComponent<MayhemEnemy>().enabled = true;
        Program.Wait(1);
        Assert.Equal(-2.5f, enemy.position.x, 3);
        Program.Wait(3);
        Assert.True(enemy.position.x > -1, "enemy still at " + enemy.position);
    }

    [Fact]
    public void AJetpackLiftsWhileUpIsHeldAndFallsAtGravityWhenLetGo()
    {
        // One jetpack in the saved stock for the HUD button.
        Play("start_scene");
        DataCenter.Instance.ChangePropsCount(ObjectType.PowerUpProps, PowerUpPropsType.JetPack, 1);
        Restart();
        StartFight();
        Click("Canvas/UIRoot/FightSceneView/powerups/jetpack");
        float y0 = player.position.y, top = Hold(0, 100, 0.5f);
        Program.Wait(0.6f);
        Assert.True(top > y0 + 1.5f && player.position.y > y0 + 0.5f, "flew to " + top + ", at " + player.position.y + " 0.6 s later");

        // The enemy takes the power-up box due 10 s in (a jetpack with this seed).
        player.position = new Vector3(-9, 3.9f, 0);
        while (Time.time < 9.9f) PlayerLoop.Step();
        UnityEngine.Random.InitState(1);
        Program.Wait(0.3f);
        CharacterManager enemy = StageManager.Instance.enemyTeamList[0];
        enemy.transform.position = UnityEngine.Object.FindObjectsOfType<Props>().Single(p => p.profileSpriteRenderer.sprite.name == "pu_jetpack").transform.position - new Vector3(0, 0.5f, 0);
        Program.Wait(0.1f);
        Assert.True(enemy.ActiveJetpack);
        // On the ground under the player's platform it keeps the jetpack's air state; dropped from the air it falls at gravity.
        player.position = new Vector3(0, 7.8f, 0);
        enemy.transform.position = Vector3.zero;
        enemy.GetComponent<MayhemEnemy>().enabled = true;
        Program.Wait(0.2f);
        Assert.True(enemy.GetComponent<MayhemEnemy>().Grounded);
        Assert.Equal(EnemyState.AIR, enemy.GetComponent<EnemyAi_JumpAndShoot>().EnemyState);
        enemy.transform.position = new Vector3(0, 3, 0);
        Program.Wait(0.45f);
        Assert.True(enemy.transform.position.y > 0.5f, "enemy fell to " + enemy.transform.position);
    }
}
