/*
 * Moves the map character along a chain of node transforms when a door is clicked, then loads the
 * chosen level. Update turns a left click into a raycast, checks the hit door's node against the
 * unlocked range, snaps originIndex to the node under the character, stops any running tween and
 * calls Move. Move fills pathTransforms from originIndex to the target node, mirrors the sprite by
 * direction and tweens along the path with a capped duration. When the tween completes, or at once
 * if the target is the current node, it picks an idle animation, saves the node to PlayerPrefs and
 * loads map data through DataCenter before pushing a GamePassTipsContext. IsTweenOver is read by
 * MoveCamera to follow the character while it walks.
 */
using QuavaVan;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using QuameVik;

/// <summary>
/// 负责 角色路径 动画  的脚本
/// </summary>
public class CharacterPathController : MonoBehaviour
{
    // 运动方向   1 -->>>,  -1 <<<---
    public int direction = 1;
    // 移动时间 
    [HideInInspector]
    public float moveTime = 10;
    // 移动速度，一个参考值
    [HideInInspector]
    public int moveSpeed = 1;
    // 角色走路动画
    public Animator m_animator;
    // 相机对象
    public Camera m_camera;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; MoveCamera reads it in its own Start and Update.
    /// </summary>
    public static CharacterPathController Instance;

    //在路径中关卡数量
    [HideInInspector]
    public int levelCount;
    [HideInInspector]
    public GameObject objectClick;
    [HideInInspector]
    protected Transform[] nodeTransforms;
    // 设置移动位置的对象
    public GameObject nodeObject;

    // 由多少个节点构成的路径
    [HideInInspector]
    protected List<Vector3> pathTransforms;
    [HideInInspector]
    public DOTweenPath m_doTweenPath;
    // 初始位置对象
    [HideInInspector]
    public Transform originTransform;

    [HideInInspector]
    public int originIndex;
    // 目标对象
    [HideInInspector]
    public Transform targetTransform;

    // 移动方式，线性，圆弧
    [HideInInspector]
    PathType pathType = PathType.Linear;

    // 一个dotweening 对象
    public Tweener tweener;
    // 延迟时间，与间隔时间的比值，修正移动时间
    public float lessTime = 0.5f;
    public bool IsTweenOver = true;

    /// <summary>
    /// 执行移动
    /// </summary>
    void Move(int targetIndex, int levelDataID)
    {
        // Cleared before any branch and set back to true only inside the completion callbacks, so
        // MoveCamera follows the character for the whole walk or load.
        IsTweenOver = false;
        if (targetIndex > originIndex)
        {
            // The node the character stands on is skipped, and the field itself is advanced.
            // Example: origin 2, target 5 gives path nodes 3, 4, 5 and levelCount 5 - 3 = 2.
            originIndex++;
            for (int i = originIndex; i <= targetIndex; i++)
            {
                pathTransforms.Add(nodeTransforms[i].position);
            }
            direction = 1;
            // The sign of the x scale mirrors the sprite to face the walking direction; the 0.005
            // magnitude is kept.
            this.transform.localScale = new Vector3(direction * 0.005f, 0.005f, 0.005f);
            levelCount = targetIndex - originIndex;
        }
        else if (targetIndex < originIndex)
        {
            // Walking back includes the origin node itself. Example: origin 5, target 2 gives
            // nodes 5, 4, 3, 2 and levelCount 3.
            for (int i = originIndex; i >= targetIndex; i--)
            {
                pathTransforms.Add(nodeTransforms[i].position);
            }
            direction = -1;
            this.transform.localScale = new Vector3(direction * 0.005f, 0.005f, 0.005f);
            levelCount = originIndex - targetIndex;
        }
        else // 点击当前位置的门
        {
            // Same node: no tween is built. The callback sets CurrentFightLevel back to the
            // one-based level, because levelDataID was reduced by one in Update.
            StartCoroutine(DataCenter.Instance.InitMapdataAsyn(levelDataID, () =>
            {
                DataCenter.Instance.CurrentProfile.CurrentFightLevel = levelDataID + 1;
                ContextManager.Instance.Push(new GamePassTipsContext());
                IsTweenOver = true;           // 在这里重置游戏状态 的标记
                m_animator.SetBool("WALK", false);
                switch (Random.Range(0, 4))
                {
                    case 0: m_animator.SetBool("IDLE", true); break;
                    case 1: m_animator.SetBool("IDLE_ALT0", true); break;
                    case 2: m_animator.SetBool("IDLE_ALT1", true); break;
                    default: m_animator.SetBool("IDLE_ALT2", true); break;
                }
                // Doors sit on node 3 * level - 1, so (node + 1) / 3 gives the level back.
                // Example: node 11 gives 12 / 3 = 4. MapUILogic uses this key to place the
                // character, and Start reads InitIndex as the starting node.
                PlayerPrefs.SetInt("CurrentPlayerPosition", (targetIndex + 1) / 3);
                PlayerPrefs.SetInt("InitIndex", targetIndex);
                return;
            }
            ));

            // Returning here leaves pathTransforms empty and skips the tween set-up below.
            return;
        }

        // Example: 2 nodes * speed 1 * 0.5 = 1 second; 15 nodes give 7.5, floored to 7, then
        // capped to 6 below.
        moveTime = (int)(Mathf.Floor(levelCount * moveSpeed * lessTime));

        //修改一下,移动时间：
        if (moveTime>=6)
        {
            moveTime = 6;
        }
        // 处理List列表，转换成 vector3数组
        Vector3[] path = new Vector3[pathTransforms.Count];
        for (int i = 0; i < pathTransforms.Count; i++)
        {
            path[i] = pathTransforms[i];
        }
        // Positions are copied into the array first, so clearing the list afterwards does not
        // affect this tween.
        tweener = transform.DOPath(path, moveTime, PathType.Linear, PathMode.Full3D);
        tweener.SetEase(Ease.Linear);
        // Order on arrival: idle animation, saved position, then the asynchronous map load and
        // tips screen.
        tweener.OnComplete(() =>
        {
            IsTweenOver = true;           // 在这里重置游戏状态 的标记
            m_animator.SetBool("WALK", false);
            switch (Random.Range(0, 4))
            {
                case 0: m_animator.SetBool("IDLE", true); break;
                case 1: m_animator.SetBool("IDLE_ALT0", true); break;
                case 2: m_animator.SetBool("IDLE_ALT1", true); break;
                default: m_animator.SetBool("IDLE_ALT2", true); break;
            }
            PlayerPrefs.SetInt("CurrentPlayerPosition", (targetIndex + 1) / 3);
            PlayerPrefs.SetInt("InitIndex", targetIndex);

            StartCoroutine(DataCenter.Instance.InitMapdataAsyn(levelDataID, () =>
            {
                DataCenter.Instance.CurrentProfile.CurrentFightLevel = levelDataID + 1;
                ContextManager.Instance.Push(new GamePassTipsContext());
                return;
            }
            ));
        });

        // Empties the list so the next Move starts with no leftover nodes.
        pathTransforms.Clear();
    }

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
        // Replaces any Animator assigned in the inspector with the first one found in the
        // children.
        m_animator = transform.GetComponentInChildren<Animator>();
        pathTransforms = new List<Vector3>();

        // 获取初始化对象的状态
        nodeTransforms = nodeObject.transform.GetComponentsInChildren<Transform>();
        // 第0个是把父对象设为原点了，所以取第一个，然后获取顺序索引
        originTransform = nodeTransforms[1];
        // Defaults to node 1 when no position has been saved yet.
        originIndex = PlayerPrefs.GetInt("InitIndex", 1);

        // 让摄像机移动到相应的位置
        Vector3 originPosition = m_camera.transform.position;
        // Only x follows the character; the camera keeps its own height and depth.
        m_camera.transform.position = new Vector3(this.transform.position.x, originPosition.y, originPosition.z);

        // 获取所有的精灵渲染器，修改问题，在menu场景中遮挡问题。
        GunManager gunManager = transform.GetComponentInChildren<GunManager>();
        SpriteRenderer[] spriteRenderers = gunManager.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            // Moves every gun sprite onto the "UI" sorting layer.
            spriteRenderers[i].sortingLayerName = "UI";
        }

        // 组件的销毁
        Destroy(transform.GetComponent<PlatformerPro.Character>());
        Destroy(transform.GetComponent<PlatformerPro.Gravity>());
        Destroy(transform.GetComponent<PlatformerPro.BaseCollisions>());
        Destroy(transform.GetComponent<PlatformerPro.ItemManager>());
        PlatformerPro.Movement[] movements = this.GetComponentsInChildren<PlatformerPro.Movement>();
        for (int i = 0; i < movements.Length; i++)
        {
            Destroy(movements[i]);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Any open mask blocks door clicks.
            if (UIMask.maskCounter != 0)
                return;

            // Clicks that land on UI elements are ignored here.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            RaycastHit hit;
            Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
            // 使用射线检测点击位置的对象信息
            if (Physics.Raycast(ray, out hit))
            {
                objectClick = hit.collider.gameObject;
                // Only colliders on layer 16 count as doors, and they must carry a MapDoorItem.
                if (objectClick.layer == 16)
                {
                    int nodeNumber = objectClick.GetComponent<MapDoorItem>().nodeNumber;
                    // Made zero-based for DataCenter; Move adds 1 back when setting
                    // CurrentFightLevel.
                    int levelNumber = objectClick.GetComponent<MapDoorItem>().leveNumber - 1;

                    // Uses the same 3 * level - 1 rule as MapDoorItem. Example: currentLevelId 4
                    // gives 11, so level 5's door on node 14 is refused.
                    int openLevelid = 3 * DataCenter.Instance.CurrentProfile.currentLevelId - 1;
                    if (nodeNumber <= openLevelid)
                    {
                        AudioManager.Instance.PlayTone(ToneType.ButtonClick);
                        float distance = 0;
                        // 把节点下方的点设为 相应的起点
                        for (int i = 1; i < nodeTransforms.Length; i++)
                        {
                            distance = Vector3.Distance(transform.position, nodeTransforms[i].position);
                            if (distance < 1)
                            {
                                originIndex = i;
                                break;
                            }
                        }
                        // 如果移动极限比较小，按照预期的位置将会提前停止，所以这里阻断移动
                        tweener.Kill();

                        Move(nodeNumber, levelNumber);

                        // 设置角色走路动画
                        m_animator.SetBool("WALK", true);
                    }
                    else
                    {
                        // Locked door: the click only logs.
                        Debug.Log("关卡还未解锁");
                    }
                }
            }
        }
    }

    IEnumerator ChangeAnimation()
    {
        m_animator.SetBool("WALK", true);
        yield return new WaitForSeconds(moveTime);
        switch (Random.Range(0, 4))
        {
            case 0: m_animator.SetBool("IDLE", true); break;
            case 1: m_animator.SetBool("IDLE_ALT0", true); break;
            case 2: m_animator.SetBool("IDLE_ALT1", true); break;
            default: m_animator.SetBool("IDLE_ALT2", true); break;
        }
    }
}
