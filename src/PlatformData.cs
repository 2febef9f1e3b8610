/*
 * A per-scene singleton holding a level's spawn points and boundary transforms. GetRandomPosition
 * draws player spawns from the first half of characterAndPropsBornPoints and all other spawns from
 * the second half.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlatformBoundary
{
    //  左右上下  四个格子的坐标位置
    public Transform leftTransform;
    public Transform rightTransform;
    public Transform topTransform;
    public Transform bottomTransform;
}

/// <summary>
/// 关卡边界数据，用于产生道具、敌人的边界值，包括激活道具类型，生成地点
/// </summary>
public class PlatformData : MonoBehaviour
{
    // 静态对象 单例类
    public static PlatformData Instance;

    // 枪支出生点
    public List<Transform> propsBornPoint;
    // 边界  关卡四个格子的坐标对象
    public PlatformBoundary boundary;
    // 角色 乱数生成点
    public Transform[] characterAndPropsBornPoints;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    // 创建角色的随机坐标 ，根据 角色 类型
    public Vector3 GetRandomPosition(CharacterType type)
    {
        Vector3 spawnOffset = new Vector3(0, 3, 0);
        if (type == CharacterType.Player)
        {
            // Integer Random.Range excludes its maximum, so with 6 points the player gets 0 to 2
            // and others get 3 to 5. With 5 points, others get 2 to 4. Every spawn is raised 3
            // units.
            return characterAndPropsBornPoints[Random.Range(0, characterAndPropsBornPoints.Length / 2)].position + spawnOffset;
        }
        else
        {
            return characterAndPropsBornPoints[Random.Range(characterAndPropsBornPoints.Length / 2, characterAndPropsBornPoints.Length)].position + spawnOffset;
        }
    }
}
