/*
 * Builds the level map at start. It places the character under the door saved in PlayerPrefs and
 * spawns and initialises one MapDoorItem per DoorPosition child. It hides ladders past the
 * player's progress and tints the ladder at the current level.
 */
using UnityEngine;

/// <summary>
/// 地图 UI 显示的 主要逻辑  ，生成地图上的信息。 启动时使用协程，初始化关卡信息到节点上
/// </summary>
public class MapUILogic : MonoBehaviour
{
    public static MapUILogic Instance;

    // 用于快捷选择地图门的层级
    public LayerMask layerMask;
    // 每个门 的  子对象 ，用来设置位置 ，添加组件等操作
    private Transform[] levelPortalTransformArray;

    // 小木梯子的数组
    private Transform[] ladderTransformArray;

    // 关卡门 的prefab [节点对象] 
    public MapDoorItem doorIetemPrefab;

    // 角色作为一个主要的节点对象，将来要充当类似节点对象的角色
    public Transform chaTransform;

    // 角色管理脚本
    private CharacterManager characterManager;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        chaTransform = transform.Find("character").transform;
        characterManager = chaTransform.GetComponent<CharacterManager>();
        levelPortalTransformArray = transform.Find("DoorPosition").GetComponentsInChildren<Transform>();
        ladderTransformArray = transform.Find("Ladder").GetComponentsInChildren<Transform>();
        // The key holds a level number written by CharacterPathController. DoorPosition's own
        // transform is index 0, so level n maps to child n, and the default 1 is the first door.
        // The character stands 0.9 below it.
        Vector3 currentPortalPosition = levelPortalTransformArray[PlayerPrefs.GetInt("CurrentPlayerPosition", 1)].transform.position;
        chaTransform.position = new Vector3(currentPortalPosition.x, currentPortalPosition.y - 0.9f, currentPortalPosition.z);
        // 从1 开始，是因为 第0个 是整个 大地图 的字对象
        for (int i = 1; i < levelPortalTransformArray.Length; i++)
        {
            // 传送门数字的初始化
            MapDoorItem mapDoorItem = Instantiate<MapDoorItem>(doorIetemPrefab, transform);
            // Init runs before the door is moved, so its animation is spawned at the instantiated
            // position and then carried along as a child.
            mapDoorItem.Init(i);
            mapDoorItem.transform.position = levelPortalTransformArray[i].transform.position;
            if (mapDoorItem.thisLevelMod == LevelMod.Boss)
            {
                mapDoorItem.transform.position = new Vector3(mapDoorItem.transform.position.x, mapDoorItem.transform.position.y + 0.3f, mapDoorItem.transform.position.z);
            }
            // 根据关卡是否到了关闭显示梯子
            if (i > DataCenter.Instance.CurrentProfile.currentLevelId && i < ladderTransformArray.Length)
            {
                ladderTransformArray[i].GetComponent<LadderActive>().SetDeActive();
            }
            // 设置未通关的梯子的颜色
            if (i == DataCenter.Instance.CurrentProfile.currentLevelId)
            {
                if (i >= ladderTransformArray.Length)
                {
                    Debug.Log("梯子不够数");
                }
                else
                {
                    // Half-transparent pinkish tint for the current level's ladder.
                    ladderTransformArray[i].GetComponent<SpriteRenderer>().color = new Color(1, 0.5f, 1, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// 角色换装
    /// </summary>
    public void OnChangeDecorate()
    {
        characterManager.ChangeAllDecorate();
    }
}
