using UnityEngine;

/// <summary>
/// 机器人管理类
/// </summary>
public class AIManager : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
