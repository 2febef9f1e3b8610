/*
 * Per-level counters for play events. Five of them (kills, bombs, props, clearance-and-deads and
 * boss kills) pass every change to DataCenter's achievement counts through their setters, while
 * deaths, bullets and bullet hits are kept here only. DataCenter creates one instance in Awake and
 * clears it after each asynchronous level load, so DataCenter.Instance must exist before any
 * achievement setter runs.
 */
using UnityEngine;

public class GameStatistic
{

    //累计杀敌
    private int kill = 0;

    //累计死亡
    private int dead = 0;

    //射出子弹
    private int bullets = 0;

    //爆炸数量
    private int bulletHit = 0;

    //射击炸弹
    private int bombs = 0;

    //宝箱道具数量
    private int props = 0;

    private int clearanceAndDeads = 0;

    private int killBoss = 0;

    public int Kill
    {
        get { return kill; }
        set
        {
            // The achievement receives the difference: setting Kill from 3 to 5 adds 2 to Killer,
            // and setting it lower subtracts.
            DataCenter.Instance.AddAchievement(AchievementType.Killer,
                                               value - kill);
            kill = value;
        }
    }

    public int Dead
    {
        get { return dead; }
        // Plain storage; no achievement is tied to deaths, bullets or bullet hits.
        set { dead = value; }

    }

    public int Bullets
    {
        get { return bullets; }
        set { bullets = value; }
    }

    public int BulletHit
    {
        get { return bulletHit; }
        set { bulletHit = value; }
    }

    public int Bombs
    {
        get { return bombs; }
        set
        {
            DataCenter.Instance.AddAchievement(AchievementType.Bomberman,
                                               value - bombs);
            bombs = value;
        }
    }

    public int Props
    {
        get { return props; }
        set
        {
            DataCenter.Instance.AddAchievement(AchievementType.PropsNum,
                                               value - props);
            props = value;
        }
    }

    public int ClearanceAndDeads
    {
        get { return clearanceAndDeads; }

        set
        {
            DataCenter.Instance.AddAchievement(AchievementType.ShootingStar,
                                               value - clearanceAndDeads);
            clearanceAndDeads = value;
        }
    }

    public int KillBoss
    {
        get { return killBoss; }

        set
        {
            // killBoss is not reset by Clear, so this difference keeps counting from the session's
            // running total.
            DataCenter.Instance.AddAchievement(AchievementType.BountyHunter,
                                               value - killBoss);
            killBoss = value;
        }
    }

    /// <summary>
    /// Writes the fields directly, so no achievement changes. killBoss keeps its value, so every
    /// tenth boss kill of the session gives DemonHunter.
    /// </summary>
    public void Clear()
    {
        kill = 0;
        dead = 0;
        bullets = 0;
        bulletHit = 0;
        bombs = 0;
        props = 0;
        clearanceAndDeads = 0;
    }
}
