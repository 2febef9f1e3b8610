/*
 * Shows one level door on the map: its number as digit sprites and a door sprite chosen by the
 * level's mode and lock state. MapUILogic instantiates it and calls Init(level). Awake must run
 * first, because Init uses the renderers and transforms Awake finds. Init also sets nodeNumber to
 * 3 * level - 1. CharacterPathController reads that value to choose the walk target and to check
 * whether the door is unlocked.
 */
using UnityEngine;

/// <summary>
/// 代表 关卡的 门 的信息 包括 节点编号 ，地图编号，地图指定的道具
/// </summary>
public class MapDoorItem : MonoBehaviour
{
    // 当前门的关卡编号
    [HideInInspector]
    public int leveNumber;
    // 当前门的节点对象编号
    public int nodeNumber;
    // 门的精灵显示
    [HideInInspector]
    public SpriteRenderer protalMain;

    // 数字精灵显示
    public SpriteRenderer[] doorNumberSprites;

    // 存放 门数字方块的坐标
    public Transform[] doorNumberTransforms;

    /// <summary>
    /// This transform is the numberSprite container. It is shifted left to re-centre two- and
    /// three-digit numbers.
    /// </summary>
    public Transform doorNumberTransform;

    // 奖励关卡属性值
    public LevelMod thisLevelMod;

    private void Awake()
    {
        // Children named "doorSprite" and "numberSprite" must exist in the prefab.
        protalMain = transform.Find("doorSprite").GetComponentInChildren<SpriteRenderer>();
        doorNumberSprites = transform.Find("numberSprite").GetComponentsInChildren<SpriteRenderer>();
        // Index 0 is the numberSprite transform itself, so the digit transforms start at index 1.
        doorNumberTransforms = transform.Find("numberSprite").GetComponentsInChildren<Transform>();
        doorNumberTransform = transform.Find("numberSprite").GetComponent<Transform>();
    }

    /// <summary>
    /// Levels outside 1 to 999 leave the digits as the prefab set them. doorNumer is indexed by a
    /// single digit, 0 to 9.
    /// </summary>
    void InitNunber(int level)
    {
        if (level > 0 && level < 10)
        {
            // 设置数字个数,关闭 千  百
            doorNumberTransforms[2].GetComponent<SpriteActive>().SetDeActive();
            // SpriteActive.SetDeActive only clears the sprite, so these digit objects stay active
            // but show nothing.
            doorNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
            doorNumberSprites[0].sprite = DataCenter.Instance.GameData.homeSceneInfoObject.doorNumer[level];
        }
        else if (level >= 10 && level < 100)
        {
            doorNumberTransforms[3].GetComponent<SpriteActive>().SetDeActive();
            // Two digits shift the number 0.05 left. Example: 47 uses sprites 4 (47 / 10) and 7
            // (47 % 10).
            doorNumberTransform.localPosition = new Vector3(doorNumberTransform.localPosition.x - 0.05f, doorNumberTransform.localPosition.y, doorNumberTransform.localPosition.z);
            doorNumberSprites[0].sprite = DataCenter.Instance.GameData.homeSceneInfoObject.doorNumer[level / 10];
            doorNumberSprites[1].sprite = DataCenter.Instance.GameData.homeSceneInfoObject.doorNumer[level % 10];
        }
        else if (level >= 100 && level < 1000)
        {
            // Three digits shift 0.1 left. Example: 125 uses 1 (125 / 100), 2 ((125 / 10) % 10)
            // and 5 (125 % 10).
            doorNumberTransform.localPosition = new Vector3(doorNumberTransform.localPosition.x - 0.1f, doorNumberTransform.localPosition.y, doorNumberTransform.localPosition.z);
            doorNumberSprites[0].sprite = DataCenter.Instance.GameData.homeSceneInfoObject.doorNumer[level / 100];
            doorNumberSprites[1].sprite = DataCenter.Instance.GameData.homeSceneInfoObject.doorNumer[(level / 10) % 10];
            doorNumberSprites[2].sprite = DataCenter.Instance.GameData.homeSceneInfoObject.doorNumer[level % 10];
        }
    }

    /// <summary>
    /// 设置 关卡门 ,有 可攻打状态，锁上状态，已经攻略状态
    /// </summary>
    /// <param name="level"></param>
    public void Init(int level)
    {
        leveNumber = level;
        // Level 1 sits on node 2 and level 2 on node 5, so doors are three nodes apart.
        nodeNumber = 3 * level - 1;
        // levelsMode is zero-based, so level 1 reads entry 0.
        thisLevelMod = DataCenter.Instance.GameData.homeSceneInfoObject.levelsMode[level - 1];

        InitNunber(level);
        // Each mode picks from a three-entry sprite array. Entry 0 is for levels above
        // currentLevelId, entry 1 for the current level and entry 2 for levels below. The current
        // level also gets an animation.
        switch (thisLevelMod)
        {
            case LevelMod.Bonus:
                if (level > DataCenter.Instance.CurrentProfile.currentLevelId)     // 未解锁的状态
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.bonusDoorSprites[0];
                }
                else if (level == DataCenter.Instance.CurrentProfile.currentLevelId)
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.bonusDoorSprites[1];

                    // Alpha 0 hides the static sprite so the door animation spawned below shows
                    // instead. The animation is parented to this door, so it moves with the door
                    // when MapUILogic positions it.
                    protalMain.color = new Color(0, 0, 0, 0);
                    // Bonus doors use animation 1, only-bomb doors 0, target doors 3 and boss
                    // doors 2.
                    GameObject obj = DataCenter.Instance.GameData.homeSceneInfoObject.DoorAnimation[1];
                    GameObject go = Instantiate(obj, new Vector3(transform.position.x , transform.position.y - 0.2f, transform.position.z), Quaternion.identity, transform);
                }
                else
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.bonusDoorSprites[2];
                }
                break;
            case LevelMod.OnlyBoom:
                if (level > DataCenter.Instance.CurrentProfile.currentLevelId)
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.boomDoorSprites[0];
                }
                else if (level == DataCenter.Instance.CurrentProfile.currentLevelId)
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.boomDoorSprites[1];

                    protalMain.color = new Color(0, 0, 0, 0);
                    GameObject obj = DataCenter.Instance.GameData.homeSceneInfoObject.DoorAnimation[0];
                    GameObject go = Instantiate(obj, new Vector3(transform.position.x , transform.position.y - 0.2f, transform.position.z), Quaternion.identity, transform);
                }
                else
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.boomDoorSprites[2];
                }
                break;
            case LevelMod.Target:
                if (level > DataCenter.Instance.CurrentProfile.currentLevelId)     // 未解锁的状态
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.targetDoorSprites[0];
                }
                else if (level == DataCenter.Instance.CurrentProfile.currentLevelId)
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.targetDoorSprites[1];
                    protalMain.color = new Color(0, 0, 0, 0);
                    GameObject obj = DataCenter.Instance.GameData.homeSceneInfoObject.DoorAnimation[3];
                    GameObject go = Instantiate(obj, new Vector3(transform.position.x, transform.position.y - 0.2f, transform.position.z), Quaternion.identity, transform);
                }
                else
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.targetDoorSprites[2];
                }
                break;
            case LevelMod.Boss:
                Vector3 origin = transform.position;
                // Boss doors are raised one unit, and their animation spawns 0.25 below the raised
                // position.
                transform.position = new Vector3(origin.x, origin.y + 1, origin.z);

                if (level > DataCenter.Instance.CurrentProfile.currentLevelId)     // 未解锁的状态
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.BossDoorSprites[0];
                }
                else if (level == DataCenter.Instance.CurrentProfile.currentLevelId)
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.BossDoorSprites[1];
                    protalMain.color = new Color(0, 0, 0, 0);
                    GameObject obj = DataCenter.Instance.GameData.homeSceneInfoObject.DoorAnimation[2];
                    GameObject go = Instantiate(obj, new Vector3(transform.position.x , transform.position.y -0.25f, transform.position.z), Quaternion.identity, transform);
                }
                else
                {
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.BossDoorSprites[2];
                }
                break;
            default:
                if (level > DataCenter.Instance.CurrentProfile.currentLevelId)     // 未解锁的状态
                {
                    // Normal doors choose sprites by bands of 24 levels. Locked doors use entries
                    // 0, 3, 6 and 9. Example: level 30 locked gives entry 3.
                    if (level <= 24)
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[0];
                    }
                    else if (level <= 48)
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[3];
                    }
                    else if (level <= 72)
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[6];
                    }
                    else
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[9];
                    }
                }
                else if (level == DataCenter.Instance.CurrentProfile.currentLevelId)
                {
                    // The current level uses entries 1, 4, 7 and 10. Example: level 30 gives entry
                    // 4.
                    if (level <= 24)
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[1];
                    }
                    else if (level <= 48)
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[4];
                    }
                    else if (level <= 72)
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[7];
                    }
                    else
                    {
                        protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[10];
                    }
                    // Lowers the number by 0.1 on the current normal door only.
                    doorNumberTransform.localPosition = new Vector3(doorNumberTransform.localPosition.x, doorNumberTransform.localPosition.y - 0.1f, doorNumberTransform.localPosition.z);
                }
                else
                {
                    // Completed normal doors use entry 2 whatever their band.
                    protalMain.sprite = DataCenter.Instance.GameData.homeSceneInfoObject.normalDoorSprites[2];
                }
                break;
        }
    }
}
