/*
 * Pans the camera horizontally with a one-finger drag and eases it toward targetPosition every
 * frame. Between drags it follows the character while CharacterPathController's tween runs.
 * Otherwise it pulls the target back inside minX to maxX. Easing pauses while a UIMask is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveCamera : MonoBehaviour
{
    Vector3 lastPosition;
    // 目标位置
    Vector3 targetPosition = new Vector3(2, 1, -16f);
    /// <summary>
    /// Starts true, so following and clamping stay off until the first touch ends.
    /// </summary>
    bool mouseDown = true;
    // 地图最左侧
    public float minX = -1f;
    // 地图最右侧
    public float maxX = 177;
    // 灵敏度
    private float flipFractor = 0.04f;

    // Use this for initialization
    void Start()
    {
        // Depends on CharacterPathController.Instance being set by that component's Awake.
        targetPosition = new Vector3(CharacterPathController.Instance.transform.position.x, 1, -16);
    }

    void Update()
    {
        if (!mouseDown)
        {
            // 加底层镜头
            //目标镜头
            if (!CharacterPathController.Instance.IsTweenOver)
            {
                targetPosition = new Vector3(CharacterPathController.Instance.transform.position.x, 1, -16f);
            }
            //左镜头
            else if (this.transform.position.x < minX)
            {
                targetPosition.x = minX;
            }
            else if (this.transform.position.x > maxX)
            {
                targetPosition.x = maxX;
            }
        }

        if (UIMask.Instance == null || !UIMask.Instance.gameObject.activeSelf)
        {
            // Each frame covers a deltaTime fraction of the remaining gap. Example: at 60 fps,
            // about 1/60 of the distance.
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, Time.deltaTime);
        }

        // Touches over UI neither start nor continue a drag, but the follow above still runs and
        // a finger lifted over UI still ends the drag.
        if (EventSystem.current.IsPointerOverGameObject() && !(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            return;
        }

        // 鼠标拖动事件 改成触摸事件

        if (Input.touchCount > 0)
        {
            switch (Input.GetTouch(0).phase)
            {
                case TouchPhase.Began:
                    OnMouseDown();
                    break;
                case TouchPhase.Moved:
                    OnMouseDrag();
                    break;
                case TouchPhase.Ended:
                    OnMouseUp();
                    break;
            }
        }
    }

    void OnMouseDown()

    {
        mouseDown = true;

        Vector2 pos = Input.GetTouch(0).position;
        lastPosition = new Vector3(pos.x, pos.y, 0);
    }

    void OnMouseDrag()
    {
        Vector2 pos = Input.GetTouch(0).position;
        // The camera moves against the finger. Example: a 100 px swipe left adds 100 * 0.04 = 4 to
        // the target x.
        targetPosition.x += (lastPosition.x - pos.x) * flipFractor;
        lastPosition = new Vector3(pos.x, pos.y, 0);
    }

    void OnMouseUp()
    {
        // Clamping checks the camera's position, not the target, so a drag can push the target
        // past the limits until release.
        if (this.transform.position.x < minX)
        {
            targetPosition.x = minX;
        }
        else if (this.transform.position.x > maxX)
        {
            targetPosition.x = maxX;
        }
        mouseDown = false;
    }

    // 提供公共接口
    public void Init()
    {
        // Jumps to x = -10 and narrows the limits to -3 to 36. After the next touch release, -10
        // being below minX pulls the target to -3.
        Vector3 origin = new Vector3(-10, 1, -10);
        this.transform.position = new Vector3(origin.x, 1, -10);
        targetPosition.x = origin.x;
        minX = -3f;
        maxX = 36f;             // 值为关卡坐标值
    }

    public void MoveToCurrentLevel()
    {
        // Only resets the target x to -10; the camera eases there in Update.
        Vector3 origin = new Vector3(-10, 1, -10);
        targetPosition.x = origin.x;
    }
}
