using UnityEngine;

/// <summary>
/// On the grenade: its first impact is the blast, which pushes the fighters away.
/// </summary>
public class GrenadeBlast : MonoBehaviour
{
    private bool exploded;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (exploded)
            return;
        exploded = true;
        StageManager.Instance.DoRepel(transform);
    }
}
