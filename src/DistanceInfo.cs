/*
 * Draws a screen marker for one target object. While the target is on screen and in front of the
 * camera, the marker sits over it. Otherwise it is pinned to the edge of an inset rectangle and
 * turned to point toward the target. create builds the marker from a prefab and calls Init, which
 * stores the target and picks the icon; Update then places the marker every frame. Its label shows
 * the target's absolute world height as an integer.
 */
using UnityEngine;
using UnityEngine.UI;
public class DistanceInfo : MonoBehaviour
{
    GameObject targetPlayer;
    Transform cameraTransform;
    public Text distanceText;
    /// <summary>
    /// Margin in pixels between the marker and each screen edge; it shrinks the clamp rectangle and
    /// also widens the band that counts as off screen.
    /// </summary>
    public float devValue = 50f;
    /// <summary>
    /// Angle in degrees, 0 to 180, between the camera's up axis and the target's sideways
    /// direction, recomputed every frame.
    /// </summary>
    public float direction = 0f;
    /// <summary>
    /// Cross product used only for the sign of its camera-space z, which tells which side of the
    /// screen the target lies on.
    /// </summary>
    public Vector3 u;
    public Sprite playerSprite;
    public Sprite enemySprite;

    /// <summary>
    /// Half-size of the clamp rectangle: half the screen minus devValue, e.g. 910 by 490 on a
    /// 1920×1080 screen with devValue 50.
    /// </summary>
    float showWidth, showHeight;

    /// <summary>
    /// Rotations captured in Start so each frame's turn is applied on top of the prefab's own
    /// rotation instead of piling up.
    /// </summary>
    Quaternion originRot;
    Quaternion originTextRot;

    void Start()
    {
        cameraTransform = Camera.main.transform;
        // create calls Init before Start runs, so the target is normally already set here and the
        // label starts filled.
        if (targetPlayer != null)
        {
            distanceText.text = ((int)Mathf.Abs(targetPlayer.transform.position.y)) + "";
        }
        originRot = transform.rotation;
        originTextRot = distanceText.transform.rotation;
    }




    /// <summary>
    /// Reads targetPlayer without a null check, so Init must have run before the first frame.
    /// </summary>
    void Update()
    {

        showWidth = Screen.width / 2 - devValue;
        showHeight = Screen.height / 2 - devValue;

        Vector3 forward = cameraTransform.forward;       //摄像机前方向量
        Vector3 toTarget = (targetPlayer.transform.position - cameraTransform.position).normalized;          //物体在摄像机前向量
        Vector3 hengxiang = Vector3.ProjectOnPlane(toTarget - forward, forward).normalized;       //物体与摄像机夹角下降到水平面的横向向量（与摄像机方向垂直分量）
        //计算指南针旋转的方向角度
        Vector3 v = cameraTransform.up;
        direction = Vector3.Dot(v, hengxiang); //指引图标在屏幕的方向角度
        u = Vector3.Cross(v, hengxiang);      //乘积交叉判断左右
        // An exact zero dot product would give exactly 90 degrees, making tan(90 - direction) zero
        // and the division below infinite; the tiny nudge keeps the angle just under 90.
        if (direction == 0)
            direction = 0.000001f;
        direction = Mathf.Acos(direction) * Mathf.Rad2Deg; //夹角进行反三角函数运算求夹角的角度值
        u = cameraTransform.InverseTransformDirection(u);      //把向量方向变换到局部空间，既摄像机坐标空间

        // The sign of u.z picks the turn direction, so targets on opposite sides at the same angle
        // get mirror-image rotations.
        transform.rotation = originRot * Quaternion.Euler(new Vector3(0, 0, direction * (u.z > 0 ? 1 : -1)));//根据左右值设置方向箭头的旋转方向
        distanceText.transform.rotation = originTextRot * Quaternion.Euler(new Vector3(0, 0, u.z));
        
        //根据物体和摄像机的夹角设置方箭头图标位置
        Vector2 currentPosition = Camera.main.WorldToScreenPoint(targetPlayer.transform.position);
        // Off screen means inside the devValue margin of any edge or behind the camera (negative
        // dot with forward); only then is the marker clamped.
        if (currentPosition.x < devValue || currentPosition.x > Screen.width - devValue || currentPosition.y < devValue || currentPosition.y > Screen.height - devValue || Vector3.Dot(forward, toTarget) < 0)
        {
            Vector3 targetPosition = Vector3.zero;
            // Exactly 0 or 180 degrees puts the marker at the centre of the top or bottom edge
            // without using the tangent.
            if (direction == 0)                         //计算位置坐标
            {
                targetPosition.y = showHeight;
                distanceText.text = ((int)Mathf.Abs(targetPlayer.transform.position.y)) + "";
            }
            else if (direction == 180)
            {
                targetPosition.y = -showHeight;
                distanceText.text = ((int)Mathf.Abs(targetPlayer.transform.position.y)) + "";
            }
            else    //根据三角函数计算
            {
                // x = showHeight / tan(90 - direction), which is showHeight × tan(direction):
                // where the pointing ray meets the top edge. With direction 30 and showHeight 490,
                // x ≈ 283.
                float angle = 90 - direction;
                float zoomVal = Mathf.Tan(angle * Mathf.Deg2Rad);
                targetPosition.x = showHeight / zoomVal;

                // If that hit lies within the width, the marker stays on the top edge; past 90
                // degrees the ray points downward, so it moves to the bottom edge with x flipped.
                if (targetPosition.x > -showWidth && targetPosition.x < showWidth)
                {
                    targetPosition.y = showHeight;
                    if (direction > 90)
                    {
                        targetPosition.y = -showHeight;
                        targetPosition.x = targetPosition.x * (-1);
                    }
                    distanceText.text = ((int)Mathf.Abs(targetPlayer.transform.position.y)) + "";
                }
                else
                {
                    // Otherwise the ray leaves through a side: y = showWidth × tan(90 -
                    // direction). With direction 70 and showWidth 910, tan 20 ≈ 0.364 gives y ≈
                    // 331, inside ±490, so x becomes 331 / 0.364 ≈ 910, the side edge.
                    targetPosition.y = showWidth * zoomVal;
                    if (targetPosition.y > -showHeight && targetPosition.y < showHeight)
                    {
                        targetPosition.x = targetPosition.y / zoomVal;
                    }
                    // Between 75 and 105 degrees the marker is sent to twice the screen size in
                    // local space, beyond the visible area.
                    if (direction > 75 && direction < 105)
                    {
                        targetPosition.y = Screen.height*2;
                        targetPosition.x = Screen.width*2;
                    }
                    distanceText.text = ((int)Mathf.Abs(targetPlayer.transform.position.y)) + "";
                }

                // Positions are worked out for one side; a positive u.z mirrors x to the other.
                if (u.z > 0)
                    targetPosition.x = -targetPosition.x;

            }

            // Local position, so the clamp rectangle is centred on the parent's origin; the
            // on-screen branch instead sets the world position to the screen point.
            transform.localPosition = targetPosition;
        }
        else
        {
            transform.position = currentPosition;
        }
    }

    /// <summary>
    /// Stores the target and sets the image at child path jiaotou/profile to the player or enemy
    /// sprite at native size; any other type keeps the prefab's sprite.
    /// </summary>
    public void Init(GameObject target, GameObject obj, CharacterType cType)
    {
        targetPlayer = target;
        if (cType == CharacterType.Player)
        {
            obj.transform.Find("jiaotou/profile").GetComponent<Image>().sprite = playerSprite;
            obj.transform.Find("jiaotou/profile").GetComponent<Image>().SetNativeSize();
        }
        else if (cType == CharacterType.Enemy)
        {
            obj.transform.Find("jiaotou/profile").GetComponent<Image>().sprite = enemySprite;
            obj.transform.Find("jiaotou/profile").GetComponent<Image>().SetNativeSize();
        }
    }

    /// <summary>
    /// Instantiates the marker prefab from Resources, initialises it, and parents it to the object
    /// tagged UIRoot.
    /// </summary>
    public static DistanceInfo create(GameObject target,CharacterType cType)
    {
        GameObject origin = Resources.Load("View/Common/distance_info") as GameObject;
        GameObject obj = GameObject.Instantiate(origin);
        DistanceInfo distanceInfo = obj.GetComponent<DistanceInfo>();
        distanceInfo.Init(target,obj, cType);
        obj.transform.SetParent(GameObject.FindGameObjectWithTag("UIRoot").transform);

        // SetParent keeps the world transform by default, so position and scale are reset to the
        // parent's frame afterward.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return distanceInfo;
    }
}
