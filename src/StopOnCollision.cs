/*
 * Freezes an object in place when a trigger touches it. Each trigger entry raises CollisionEvent
 * and swaps the child sprite. It then makes the rigidbody static and moves the object to its own x
 * at the other collider's height plus offset.
 */
using UnityEngine;

/// <summary>
/// 碰撞禁制器
/// </summary>
public class StopOnCollision : MonoBehaviour
{
    public delegate void CollisionEventHandler();
    public event CollisionEventHandler CollisionEvent;

    private Sprite CurrentSprite;

    /// <summary>
    /// Vertical gap above the other object's position where this object comes to rest.
    /// </summary>
    public float offset = 1;

    void Awake()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (CollisionEvent != null)
        {
            CollisionEvent();
        }
        Debug.Log("枪道具进入碰撞");
        GetComponentInChildren<SpriteRenderer>().sprite = CurrentSprite;
        Vector3 position = new Vector3(transform.position.x, other.transform.position.y + offset, 0);
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        rigidbody.gravityScale = 10;
        rigidbody.bodyType = RigidbodyType2D.Static;
        rigidbody.Sleep();
        transform.position= position;
    }
}
