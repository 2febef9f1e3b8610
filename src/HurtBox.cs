using UnityEngine;
using PlatformerPro;

/// <summary>
/// A hurt box for a player allows the player to be hurt by enemy melee attacks.
/// </summary>
public class HurtBox : MonoBehaviour, PlatformerPro.IHurtable
{
    private CharacterManager characterManager;

    // Use this for initialization
    void Start()
    {
        // This looks up the CharacterManager in the parent objects. A bullet or thrown weapon
        // arriving before Start has run would find it null.
        characterManager = GetComponentInParent<CharacterManager>();
    }

    public virtual void Damage(PlatformerPro.DamageInfo info)
    {

    }

    public virtual IMob Mob
    {
        get
        {
            return null;
        }
    }

     private void OnCollisionEnter2D(Collision2D col)
    {
        Bullet bullet = col.gameObject.GetComponent<Bullet>();

        if (bullet != null)
        {
			// The damage and the bullet's facing are sent to the owning character.
			characterManager.OnBulletHit(bullet.Damage, bullet.FaceDirection);

            if (bullet.isMainCharac)
            {
                DataCenter.Instance.GameStatistic.BulletHit += 1;
            }
            // The bullet runs the removal coroutine on itself, so its lifetime stays with the
            // bullet.
            bullet.StartCoroutine(bullet.Remove(null));
        }
        else
        {
            // Any other collider hurts only when it is a thrown gun or grenade (ThrowGun).
            ThrowGun throwGun = col.gameObject.GetComponent<ThrowGun>();
            if (throwGun != null)
                characterManager.OnBulletHit(throwGun.damage, throwGun.direction);
        }
    }
}
