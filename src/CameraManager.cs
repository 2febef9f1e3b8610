/*
 * Holds Inspector-editable camera tuning values: the follow lerp speed, orthographic size limits,
 * height and horizontal limits, and the shake duration, strength and decay factor.
 */
using UnityEngine;
using DG.Tweening;
[System.Serializable]
/// <summary>
/// 摄像机拉近拉远的变化系数
/// </summary>
public class CameraMoveWithPlayerConfig
{
    public float speedLerp = 0.2f;
    public float orthogMin = 5f;
    public float orthogMax = 20f;
    public float yMin = 2f;
    public float yMax = 10f;
    public float xMin = -130f;
    public float xMax = 130f;
}
[System.Serializable]
/// <summary>
/// 摄像机抖动的变化系数
/// </summary>
public class CameraShakeConfig
{
    public float shakeTime;
    public float shakeAmount;
    public float decreaseFactor;
}
