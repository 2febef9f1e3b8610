/*
 * Sets up a gun's animation and its thrown copy. Init builds a per-gun animator from an override
 * template and, for bosses, swaps both hand sprites. ThrowGun then spawns a standalone projectile
 * that carries the gun's sprite, falls under gravity and is fired along the character's facing.
 */
using UnityEngine;

public class GunItem : MonoBehaviour {
    /// <summary>
    /// gunId serves both as the index into gunInfoArray and as the number in the animation clip
    /// names.
    /// </summary>
    private int gunId;
    private int throwHurt;
    [HideInInspector]
    public Vector2 gunPointOffset;
    [HideInInspector]
    public Vector2 cartridgeOffset;

    private Sprite gunSprite;
    // Use this for initialization
    public void Init(int id , bool isBoss = false)
    {
        gunId = id;
        // The thrown copy shows the gun's own picture, as GunManager's thrown gun does.
        gunSprite = DataCenter.Instance.GameData.gunInfoArray[gunId].profileSprite;
        AnimatorOverrideController originController = Resources.Load<AnimatorOverrideController>("Animation/Gun/GUN_OVERRIDE");
        // Instantiating the template gives this gun its own controller, so the clip overrides
        // below leave the loaded asset unchanged for other guns.
        AnimatorOverrideController animController = Instantiate(originController);
        // Clip paths are built from the id, e.g. gunId 3 loads "Animation/Gun/gun3_start"; each of
        // the eight states is looked up at such a path.
        animController["start"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_start");
        animController["idle0"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_idle0");
        animController["idle1"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_idle1");
        animController["reload"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_reload");
        animController["shoot"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_shoot");
        animController["walk"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_walk");
        animController["throw"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_throw");
        animController["off"] = Resources.Load<AnimationClip>("Animation/Gun/gun" + gunId + "_off");

        gameObject.GetComponent<Animator>().runtimeAnimatorController = animController;
        if (isBoss)
        {
            Sprite hand = DataCenter.Instance.GameData.DecorateCollection.bossHandSprite;
            // These paths depend on the gun prefab's bone hierarchy; if it changes, Find returns
            // null and this line throws.
            transform.Find("bone4/bone/hand_right/hand").GetComponent<SpriteRenderer>().sprite = hand;
            transform.Find("bone4/bone2/hand_left/hand").GetComponent<SpriteRenderer>().sprite = hand;
        }
    }
    public void ThrowGun(PlatformerPro.Character character)
    {
        InstantiateProjectile(character);
    }
    /// <summary>
    /// Virtual so a subclass can throw something else; the default builds every component in code
    /// rather than from a prefab.
    /// </summary>
    public virtual void InstantiateProjectile(PlatformerPro.Character character)
    {
        GameObject projectileObject = new GameObject();
        projectileObject.layer = LayerMask.NameToLayer("CharacterProjectile");
        SpriteRenderer sptR = projectileObject.AddComponent<SpriteRenderer>();
        sptR.sprite = gunSprite;
        sptR.sortingLayerName = "GunOff";

        PlatformerPro.ProjectileHitBox projectileHitBox = projectileObject.AddComponent<PlatformerPro.ProjectileHitBox>();
        Collider2D col = projectileObject.AddComponent<BoxCollider2D>();
        PlatformerPro.GrenadeProjectile gpro = projectileObject.AddComponent<PlatformerPro.GrenadeProjectile>();
        gpro.destroyOnEnemyHit = true;
        gpro.destroyOnSceneryHit = true;
        gpro.speed = 10;
        gpro.projectileHitBox = projectileHitBox;
        gpro.destroyDelay = 2f;
        gpro.triggerDelay = 2f;
        gpro.rotate = true;
        gpro.grenadeTrigger = PlatformerPro.GrenadeType.EXPLODE_ON_HIT;
        
        PlatformerPro.Projectile projectile = projectileObject.GetComponent<PlatformerPro.Projectile>();
        // The projectile spawns half a unit right of and above the character, whichever way the
        // character faces.
        projectileObject.transform.position = character.transform.position + new Vector3(0.5f, 0.5f, 0);
        Rigidbody2D rig = projectileObject.GetComponent<Rigidbody2D>();
        rig.bodyType = RigidbodyType2D.Dynamic;
        rig.gravityScale = 3;

        if (projectile != null)
        {
            // A facing value of 0 counts as right, e.g. LastFacedDirection -1 gives (-1, 0) and 0
            // gives (1, 0).
            Vector2 direction = new Vector2(character.LastFacedDirection != 0 ? character.LastFacedDirection : 1, 0);
            projectile.Fire(throwHurt, PlatformerPro.DamageType.PHYSICAL, direction, character);
            // The extra force points up and forward, in the facing direction.
            projectileObject.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(10 * direction.x, 10), new Vector2(0, 1));
        }

        if (projectile != null && projectileObject!=null)
        {
            projectile.Finish();
        }
    }
}
