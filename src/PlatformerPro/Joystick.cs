/*
 * Turns touch input on an on-screen stick into one of eight directions and an axis value. Pointer
 * enter and exit mark the stick touched or untouched and raise JoystickDown or JoystickUp. While
 * dragging, OnDrag reads the knob's local position, Moving turns it into a signed angle from
 * straight up, and JudgeJoystickState picks the direction sector that Value then maps to -1, 0 or
 * 1. All of this state lives in joyStickType, which every handler overwrites.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using PlatformerPro;

namespace PlatformerPro
{
/// <summary>
/// Eight direction vectors; the diagonals have length √2, not 1, since both of their components are
/// ±1.
/// </summary>
public class GetCardinalDirections
{
    public static readonly Vector2 Up = new Vector2(0, 1);
    public static readonly Vector2 Down = new Vector2(0, -1);
    public static readonly Vector2 Right = new Vector2(1, 0);
    public static readonly Vector2 Left = new Vector2(-1, 0);

    public static readonly Vector2 UpRight = new Vector2(1, 1);
    public static readonly Vector2 UpLeft = new Vector2(-1, 1);

    public static readonly Vector2 DownRight = new Vector2(1, -1);
    public static readonly Vector2 DownLeft = new Vector2(-1, -1);
}
public class Joystick : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool isSwipe;
    public float MinSwipeLength = 5f;
    protected Vector3 firstPressPos;
    protected Vector3 secondPressPos;
    protected Vector3 currentPos;
    protected Vector3 currentSwipe;
    protected int swipeIndex;
    protected int touchIndex;
    protected float touchTime;
    protected float touchTimeLimit = 0.3f;
    protected int count = 1;
    public ButtonState[] ActionButtons;
    protected float lastTime;
    public Transform content;
    public bool isCountTime;
    [HideInInspector]
    public JoyStickType joyStickType;
    private float angle;
    private Vector3 fromVector3 = new Vector3(0, 1, 0);
    // Use this for initialization
    void Start()
    {
        joyStickType = JoyStickType.nottouch;
        // Ten action button slots, all starting released.
        ActionButtons = new ButtonState[10];
        for (int i = 0; i < 10; i++)
            ActionButtons[i] = ButtonState.UP;
        lastTime = 0;
        Input.multiTouchEnabled = true;
    }

    #region  IPointerEnterHandler
    public event System.EventHandler<SceneEventArgs> JoystickDown;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // none means touched but not pushed in any direction, which Value reads as 0; listeners
        // get null event args.
        joyStickType = JoyStickType.none;
        if (JoystickDown != null)
        {
            JoystickDown(this, null);
        }

    }
    #endregion

    #region  IPointerExitHandler
    public event System.EventHandler<SceneEventArgs> JoystickUp;

    public void OnPointerExit(PointerEventData eventData)
    {
        joyStickType = JoyStickType.nottouch;
        if (JoystickUp != null)
        {
            JoystickUp(this, null);
        }
    }
    #endregion

    #region  IBeginDragHandler
    /// <summary>
    /// Both ends of a drag reset the stick to untouched; OnDrag, called between them, sets the real
    /// direction.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        joyStickType = JoyStickType.nottouch;
    }
    #endregion

    #region  IDragHandler
    public void OnDrag(PointerEventData eventData)
    {
        // Only the knob's direction matters: the position is normalized, so any displacement,
        // however small, picks a sector.
        Moving(content.localPosition.normalized);
    }
    #endregion
    
    #region  IEndDragHandler
    public void OnEndDrag(PointerEventData eventData)
    {
        joyStickType = JoyStickType.nottouch;
    }
    #endregion
    #region move
    /// <summary>
    /// Angles are in degrees, with 0 at straight up and values growing clockwise, split into
    /// 45-degree sectors. The checks run in order, so a value on a shared edge goes to the earlier
    /// branch: 22.5 and 67.5 both give upright, and -22.5 gives up.
    /// </summary>
    public void JudgeJoystickState(float angle)
    {
        if (angle >= -22.5 && angle < 22.5)
        {
            joyStickType = JoyStickType.up;
        }
        else if (angle >= 22.5 && angle <= 67.5)
        {
            joyStickType = JoyStickType.upright;

        }
        else if (angle >= 67.5 && angle <= 112.5)
        {
            joyStickType = JoyStickType.right;

        }
        else if (angle >= 112.5 && angle <= 157.5)
        {
            joyStickType = JoyStickType.downright;

        }
        else if (angle >= 157.5 || angle <= -157.5)
        {
            joyStickType = JoyStickType.down;

        }
        else if (angle >= -157.5 && angle <= -112.5)
        {
            joyStickType = JoyStickType.downleft;

        }
        else if (angle >= -112.5 && angle <= -67.5)
        {
            joyStickType = JoyStickType.left;

        }
        else if (angle >= -67.5 && angle <= -22.5)
        {
            joyStickType = JoyStickType.upleft;

        }

    }
    public void EndMove()
    {

    }
    public void Moving(Vector3 direction)
    {

        Vector3 v1_cross_v2 = Vector3.Cross(fromVector3, direction);
        // Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's z sets the
        // side: direction (1,0) gives z = -1 and stays +90 (right), while (-1,0) gives z = 1 and
        // becomes -90 (left).
        angle = Vector3.Angle(fromVector3, direction);
        angle = (v1_cross_v2.z > 0) ? -angle : angle;
        JudgeJoystickState(angle);

    }
    #endregion
    private IEnumerator BombState()
    {
        yield return new WaitForSeconds(0.1f);
        ActionButtons[1] = ButtonState.UP;
    }
    /// <summary>
    /// Diagonals, left and right return the sign of their horizontal part, up gives +1 and down
    /// gives -1; none, nottouch and any other state give 0.
    /// </summary>
    public float Value
    {
        get
        {
            switch (joyStickType)
            {
                case JoyStickType.none:
                    return 0;
                case JoyStickType.up:
                    return 1;
                case JoyStickType.down:
                    return -1;
                case JoyStickType.left:
                    return -1;
                case JoyStickType.right:
                    return 1;
                case JoyStickType.upleft:
                    return -1;
                case JoyStickType.upright:
                    return 1;
                case JoyStickType.downleft:
                    return -1;
                case JoyStickType.downright:
                    return 1;
                default:
                    return 0;
            }

        }
    }
}
}
