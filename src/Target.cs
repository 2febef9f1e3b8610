/*
 * Hittable target used by target levels. The level passes a callback through Init. A collision
 * from layer 14 that has a Bullet among its parents, and that happens before the result is judged,
 * plays an effect and sound, runs the callback, and destroys both the bullet and the target.
 */
using System;
using UnityEngine;
using QuameVik;

/// <summary>
/// 目标物,击中后消失
/// </summary>
public class Target : MonoBehaviour
{
    Action CollisionCallBack;

    public void Init(Action callback)
    {       
        CollisionCallBack = callback;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        //如果是子弹击中
        if (other.gameObject.layer == 14)
        {
            if (!StageManager.Instance.hasJudged)
            {
                Bullet bullet = other.gameObject.GetComponentInParent<Bullet>();
                // The hit statistic counts every layer-14 contact before the Bullet check, so it
                // also counts contacts without a Bullet.
                DataCenter.Instance.GameStatistic.BulletHit++;
                if (bullet != null)
                {
                    EffectManager.Instance.PlayEffect(EffectType.ShootTarget, transform.position, Quaternion.identity);
                    AudioManager.Instance.PlayRandomTone(ToneType.ricochet1, 3);

                    //当目标被击中时回调 
                    CollisionCallBack();
                    //当碰撞后物品消失
                    Destroy(other.gameObject);
                    Destroy(this.gameObject);
                }

            }
        }
    }
}
