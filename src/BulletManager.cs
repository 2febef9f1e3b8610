/*
 * Keeps one bullet pool per shooter. Init picks the bullet data by gun type, loads the bullet
 * prefab and creates an empty queue. GetBullet hands out a queued bullet or builds a new one, and
 * that bullet later returns itself to this same queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletManager : MonoBehaviour {
    private Queue<Bullet> bulletQueue;
    private GameObject bulletPrefab;

    private CharacterType characterType;
    private BulletInfo bulletInfo;
    private float damage;

    public void Init(CharacterType cType, GunType gType, float pDamage)
    {
        this.characterType = cType;
        // The gun type's enum value is the index into the bullet data array, so the array order
        // must match the enum order.
        this.bulletInfo = DataCenter.Instance.GameData.bulletInfoCollection.bulletInfoArray[(int)gType];
        this.damage = pDamage;
        bulletPrefab = Resources.Load("Prefab/Gun/bullet") as GameObject;
        bulletQueue = new Queue<Bullet>();
    }

    public Bullet GetBullet(bool isMainCharacter)
    {
        Bullet bullet;

        if (bulletQueue.Count > 0)
        {
            bullet = bulletQueue.Dequeue();
        }
        else
        {
            GameObject g = Instantiate(bulletPrefab);
            bullet = g.GetComponent<Bullet>();
            bullet.Init(bulletQueue, transform, bulletInfo, damage, DataCenter.Instance.GameData.bulletInfoCollection.trailParticleGameObject, isMainCharacter);
            // Only new bullets are set up here; a dequeued bullet keeps the layer, data and damage
            // it received when it was built.
            if (characterType == CharacterType.Player)
            {
                SetLayerId(bullet.transform, LayerMask.NameToLayer("CharacterProjectile"));
            }
            else
            {
                SetLayerId(bullet.transform, LayerMask.NameToLayer("EnemyProjectile"));
            }
        }
        bullet.Show();
        return bullet;
    }

    /// <summary>
    /// Recurses through every descendant, so the trail child also ends up on the projectile layer.
    /// </summary>
    public void SetLayerId(Transform tf, int layerId)
    {
        tf.gameObject.layer = layerId;
        foreach (Transform child in tf)
        {
            this.SetLayerId(child, layerId);
        }
    }
}
