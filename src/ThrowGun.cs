using UnityEngine;

/// <summary>
/// A thrown gun; HurtBox reads its damage and direction on a hit.
/// </summary>
public class ThrowGun : MonoBehaviour
{
    public float damage;
    public int direction;
}
