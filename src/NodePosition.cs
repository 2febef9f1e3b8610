/*
 * Exposes the object's transform and world position. Each getter reads the live value and also
 * stores it in the protected field through the setter.
 */
using UnityEngine;

/// <summary>
/// 封装那些地图 门 节点中  的通用的方法
/// </summary>
public class NodePosition : MonoBehaviour
{
    // 节点位置所对应的transform
    protected Transform m_transform;
    // 节点坐标
    protected Vector3 m_position;

    public Transform m_Transform
    {
        get { return m_Transform = transform; 
         }
        set { m_transform = value; }
    }

    public Vector3 m_Position
    {
        get { return m_Position = transform.position; }
        set { m_position = value; }
    }
}
