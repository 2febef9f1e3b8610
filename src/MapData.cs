/*
 * Serializable level data types: int2 holds an integer pair with a Null marker. CellSetting gives
 * a cell a type, a position and a teleport pair. MapData is a ScriptableObject asset holding one
 * level's settings.
 */
using QuavaVan;
using UnityEngine;

[System.Serializable]
public class int2
{
    public int x;
    public int y;

    public int2(int _x, int _y)
    {
        this.x = _x;
        this.y = _y;
    }

    /// <summary>
    /// The parameterless constructor gives (0, 0).
    /// </summary>
    public int2()
    {
        this.x = 0;
        this.y = 0;
    }

    /// <summary>
    /// Both fields at int.MinValue mark the absence of a value. int2 is a class with no equality
    /// override, so == compares references.
    /// </summary>
    static public readonly int2 Null = new int2(int.MinValue, int.MinValue);
}

[System.Serializable]
public class CellSetting
{
    public CellType type;
    public int2 position = new int2();
    /// <summary>
    /// Starts as the shared Null instance rather than a fresh pair.
    /// </summary>
    public int2 teleport = int2.Null;
}

[System.Serializable]
public class MapData : ScriptableObject
{
    // 管理地图布局的prefab
    public GameObject mapPrefab;

    // 是否为大关卡
    public bool bossLevel;

    // 机器人权重控制
    public float aiWeight;

    // 标记AI有哪些武器
    public bool[] aiGunFlagArray;

    // 标记哪些枪支道具
    public bool[] gunPropsFlagArray;

    // 标记哪些加强道具
    public bool[] powerUpPropsFlagArray;

    // 设置固定的枪支出生点吗
    public bool fixedPointBornGun;

    // 设置道具生成速率（间隔时间）
    public int propsBornTime;

    // 设置枪支道具的掉落率（间隔时间）
    public int gunBornTime;

    //是否只有炸弹关卡
    public bool onlyBomb;

    //击杀掉落分数
    public int coinReward;

    //限制时间 
    public int timeLimit;

    //第一次生命数量 
    public int lifeLimit;

    //限制人数 
    public int enemyAmount;

    //限制人数 
    public int targetAmout;

    //奖励关卡
    public bool bonusLevel;

    //奖励关卡
    public bool targetLevel;

    //奖励关道具随机倍率
    public int bonusLevelPropsRate;

    //关卡模式
    public LevelMod levelMod;

    //摩擦力
    public float friction;

    public bool teammate;          //标记队友对战
}
