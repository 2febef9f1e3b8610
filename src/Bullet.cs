/*
 * Pooled projectile that a manager builds once, sets up through Init and then reuses. Init stores
 * the shared pool queue, the pool parent and the bullet data, sets mass and sprite, and attaches a
 * trail whose length and width depend on the gun type. Fire sets the velocity and starts a timed
 * removal. CoroutineRemove or Remove then stops the bullet, hides it and moves it back under the
 * pool parent; 0.2 seconds later they deactivate it and return it to the queue, where Show makes
 * it visible again on its next use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bullet : MonoBehaviour {
    private Queue<Bullet> bulletQueue;
    private Transform parent;
    private BulletInfo bulletInfo;
    protected Rigidbody2D rigidBody2D;
    protected BoxCollider2D collider2D;
    protected Vector3 velocityBase;
    public Rigidbody2D RigidBody2D { get { return rigidBody2D; }}
    public Vector3 VelocityBase { get { return velocityBase; } set { velocityBase = value; } }
    private float damage;
    public float Damage { get { return damage; } }
    private int faceDirection;
    public int FaceDirection { get { return faceDirection; } }

    private SpriteRenderer renderer;
    private GameObject trailParticle;

    public bool isMainCharac;

    /// <summary>
    /// Runs once per pooled object, when the manager first builds it, so damage and isMainPlayer
    /// keep the values given then for every later reuse.
    /// </summary>
    public void Init(Queue<Bullet> bQueue, Transform pParent,
        BulletInfo pBulletInfo, float pDamage, GameObject trailPrefab, bool isMainPlayer)
    {
        bulletQueue = bQueue;
        parent = pParent;
        bulletInfo = pBulletInfo;
        rigidBody2D = GetComponent<Rigidbody2D>();

        rigidBody2D.mass = bulletInfo.mass;
        renderer = GetComponent<SpriteRenderer>();
        renderer.sprite = bulletInfo.bulletSprite;
        collider2D = GetComponent<BoxCollider2D>();
        
        isMainCharac = isMainPlayer;

        //Instantiate Bullet Particle
        trailParticle = Instantiate(trailPrefab);
        // The trail is parented to the bullet so it moves with it; Hide and Show switch it off and
        // on together with the sprite and collider.
        trailParticle.transform.SetParent(transform,false);
        trailParticle.transform.localPosition = Vector3.zero;
        trailParticle.transform.localScale = Vector3.one;
        TrailRenderer trailRenderer = trailParticle.GetComponent<TrailRenderer>();
        // OTHER and SHOTGUN get the same short, thin trail and SNIPER the longest one, 0.4
        // seconds; any other gun type keeps the prefab's trail settings.
        switch (pBulletInfo.gunType)
        {
            case GunType.OTHER:
                trailRenderer.time = 0.15f;
                trailRenderer.startWidth = 0.2f;
                trailRenderer.endWidth = 0.3f;
                break;
            case GunType.SMG:
            case GunType.ARLMG:
                trailRenderer.time = 0.2f;
                trailRenderer.startWidth = 0.25f;
                trailRenderer.endWidth = 0.35f;
                break;
            case GunType.SNIPER:
                trailRenderer.time = 0.4f;
                trailRenderer.startWidth = 0.3f;
                trailRenderer.endWidth = 0.4f;
                break;
            case GunType.SHOTGUN:
                trailRenderer.time = 0.15f;
                trailRenderer.startWidth = 0.2f;
                trailRenderer.endWidth = 0.3f;
                break;
            default:
                break;
        }

        damage = pDamage;
        
    }

    public void Fire(Vector3 vBase, int direction)
    {
        // velocityFactor scales the given base, e.g. a base of (1, 0, 0) with factor 20 gives a
        // velocity of (20, 0); the unscaled base and the direction are kept for VelocityBase and
        // FaceDirection.
        rigidBody2D.velocity = vBase * bulletInfo.velocityFactor;
        StartCoroutine(CoroutineRemove());
        velocityBase = vBase;
        faceDirection = direction;
    }

    public IEnumerator CoroutineRemove()
    {
        yield return new WaitForSeconds(bulletInfo.lifeTime);

        rigidBody2D.velocity = Vector3.zero;
        transform.SetParent(parent);
        Hide();
        transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

        yield return new WaitForSeconds(0.2f);

        gameObject.SetActive(false);
        // The bullet is enqueued only after it is deactivated, so a bullet taken from the queue
        // stays inactive until Show is called.
        bulletQueue.Enqueue(this);
    }

    /// <summary>
    /// Does the same clean-up as CoroutineRemove without the lifetime wait; as an iterator it must
    /// be run through StartCoroutine, since a direct call executes none of its body.
    /// </summary>
    public IEnumerator Remove(Transform p = null)
    {
        rigidBody2D.velocity = Vector3.zero;
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        Hide();

        yield return new WaitForSeconds(0.2f);

        gameObject.SetActive(false);
        bulletQueue.Enqueue(this);
    }

    void Hide()
    {
        trailParticle.SetActive(false);
        renderer.enabled = false;
        collider2D.enabled = false;
    }

    public void Show()
    {
        // The object is activated first because a pooled bullet comes back from the queue
        // inactive.
        gameObject.SetActive(true);
        collider2D.enabled = true;
        trailParticle.SetActive(true);
        renderer.enabled = true;

    }
}
