/*
 * Gives a player or enemy owner one gun at a time. It builds the gun object from per-gun data,
 * spawns bullets, muzzle effects, sounds and ejected cartridges on each shot, and drives the gun's
 * animator from the owner's animation events. Start picks a default gun and calls CreateGun, and
 * every later swap also goes through CreateGun, which resets the ammo count, the effect and sound
 * choices, and the bullet and cartridge managers. Fire subtracts ammo and starts ShootBullet. When
 * the count reaches zero, gunPrepare blocks firing while the default gun reloads, or while any
 * other gun is thrown away and replaced by the default. Coroutines belong to the current gun, so
 * CreateGun stops them all before switching.
 */
using UnityEngine;
using System.Collections;
using PlatformerPro;
using QuameVik;
using DG.Tweening;
using System;
using System.Collections.Generic;
public class GunManager : MonoBehaviour
{
    /// <summary>
    /// CreateGun raises GunOn with the new gun's id once the gun is built. It raises GunOff with
    /// the old gun's id just before the old object is destroyed.
    /// </summary>
    public Action<int> GunOn;
    public Action<int> GunOff;
    /// <summary>
    /// Raised on each shoot animation with the side to push the owner and the gun's recoil value.
    /// The side is opposite the facing direction, or 0 when facing is 0.
    /// </summary>
    public Action<int, float> OnRecoil;

    GameData gameData;
    /// <summary>
    /// Can drop below zero, because Fire subtracts before it checks. Reload and CollectGun add a
    /// full capacity on top of whatever is left.
    /// </summary>
    int bulletCount;
    GunInfo currentGunInfo;
    GameObject currentGunObj;
    Vector3 gunPointPosition;
    Vector3 cartridgePosition;
    Character parentCharacter;
    Enemy parentEnemy;

    CharacterManager characterManager;
    CharacterType characterType;

    protected CartridgeManager cartridgeManager;
    protected BulletManager bulletManager;
    ToneType gunShootSound;
    EffectType shootParticle;
    /// <summary>
    /// True from running out of ammo until CreateGun or Reload finishes. While it is set, Fire does
    /// nothing and the owner's animation events are ignored.
    /// </summary>
    bool gunPrepare;
    Animator myAnimator;
    float recoil;
    /// <summary>
    /// Last gun animation started here. SHOOT stays set until another gun animation is played, and
    /// AnimationStateChanged ignores the owner's events meanwhile.
    /// </summary>
    GunAnimation currentAnimation;
    /// <summary>
    /// The gun the owner falls back to: it is reloaded in place when empty, and it is recreated
    /// after any other gun is thrown.
    /// </summary>
    int defaultGunId;
    /// <summary>
    /// True only for the player at team index 0. It is passed to GetBullet on every shot.
    /// </summary>
    bool isMainCha;
    public int BulletCount { get { return bulletCount; } }
    // Use this for initialization
    void Start()
    {
        gameData = DataCenter.Instance.GameData;
        // The gun sits under either a Character (player) or an Enemy. Whichever is found has its
        // animation events forwarded to AnimationStateChanged.
        parentCharacter = GetComponentInParent<Character>();
        if (parentCharacter != null)
        {
            parentCharacter.ChangeAnimationState += AnimationStateChanged;
        }
        parentEnemy = GetComponentInParent<Enemy>();
        if (parentEnemy != null)
        {
            parentEnemy.ChangeAnimationState += AnimationStateChanged;
        }

        // characterManager must be present here. Its character type decides where facing comes
        // from, which side the bullets belong to and which projectile layer a thrown gun uses.
        characterManager = GetComponentInParent<CharacterManager>();
        characterType = characterManager.CharacterType;
        if(characterManager.CharacterType == CharacterType.Player && characterManager.TeamListIndex==0)
        {
            isMainCha = true;
        }
        // Both managers are added once per GunManager and reused by every gun that CreateGun
        // builds.
        cartridgeManager = gameObject.AddComponent<CartridgeManager>();
        bulletManager = gameObject.AddComponent<BulletManager>();

        if (CharacterType.Player == characterType)
        {
            // Players start with the weapon id stored on the current profile.
            defaultGunId = DataCenter.Instance.CurrentProfile.Weapenid;
        }
        else
        {
            // Non-player owners pick uniformly among the gun ids whose flag is true in the current
            // map's array. For example, flags [false, true, true] give orderList {1, 2}, and
            // Random.Range(0, 2) returns 0 or 1, so the owner gets gun 1 or gun 2.
            List<int> orderList = new List<int>();
            bool[] aiGunFlagArray = DataCenter.Instance.CurrentMapData.aiGunFlagArray;
            for (int i = 0; i <aiGunFlagArray.Length; i++)
            {
                if(aiGunFlagArray[i])
                {
                    orderList.Add(i);
                }
            }
            defaultGunId = orderList[UnityEngine.Random.Range(0,orderList.Count)];
        }
        CreateGun(defaultGunId);
    }

    /// <summary>
    /// Removes the handlers that Start added, so the owner no longer calls into this manager after
    /// it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (parentCharacter != null)
        {
            parentCharacter.ChangeAnimationState -= AnimationStateChanged;
        }
        if (parentEnemy != null)
        {
            parentEnemy.ChangeAnimationState -= AnimationStateChanged;
        }
    }

    /// <summary>
    /// Picking up the gun already held adds one full capacity to the remaining count. Any other id
    /// replaces the gun through CreateGun, which sets the count to that gun's capacity and drops
    /// the old ammo.
    /// </summary>
    public void CollectGun(int gunId)
    {
        if (currentGunInfo.id == gunId)
        {
            bulletCount += gameData.gunInfoArray[gunId].capacity;
        }
        else
        {
            CreateGun(gunId);
        }
    }

    /// <summary>
    /// Sets gunPrepare before starting either coroutine, so Fire is blocked at once. Reload clears
    /// the flag itself, and ThrowGun clears it through CreateGun.
    /// </summary>
    void RunOutOfBullet()
    {
        gunPrepare = true;
        if (currentGunInfo.id == defaultGunId)
        {
            StartCoroutine(Reload());
            PlayGunAnimation(GunAnimation.RELOAD);
        }
        else
        {
            StartCoroutine(ThrowGun());
            PlayGunAnimation(GunAnimation.THROW_GUN);
        }
    }

    /// <summary>
    /// Ammo is taken first, then checked. With a count of 3 and bulletPerShoot 3, the count becomes
    /// 0, so the shot fires and RunOutOfBullet also starts. With a count of 1, the count becomes
    /// -2, no shot fires and only RunOutOfBullet runs.
    /// </summary>
    public void Fire()
    {
        if (gunPrepare)
            return;

        bulletCount -= currentGunInfo.bulletPerShoot;
        if (bulletCount >= 0)
        {
            StartCoroutine(ShootBullet());
        }
        if (bulletCount <= 0)
        {
            RunOutOfBullet();
        }
    }
    protected IEnumerator ShootBullet()
    {
        // Facing stays 0 for any owner type other than Player or Enemy. The direction vector then
        // falls back to +1 on x.
        int lastFaceDirection = 0;
        if (characterType == CharacterType.Player)
        {
            lastFaceDirection = parentCharacter.LastFacedDirection;
            if(characterManager.TeamListIndex == 0)
            {
                DataCenter.Instance.GameStatistic.Bullets += 1;
            }
        }
        else if (characterType == CharacterType.Enemy)
        {
            lastFaceDirection = parentEnemy.LastFacedDirection;
        }
        // Facing 1 keeps the default orientation. Any other value, including -1 and 0, turns the
        // muzzle effect and the bullet 180 degrees about x.
        Quaternion rotation = Quaternion.Euler(new Vector3(lastFaceDirection == 1 ? 0 : 180, 90, 0));
        Quaternion bulletRotation = Quaternion.Euler(new Vector3(lastFaceDirection == 1 ? 0 : 180, 0, 0));
        Vector3 direction = new Vector3(lastFaceDirection != 0 ? lastFaceDirection : 1, 0, 0);
        EffectManager.Instance.PlayEffect(shootParticle, transform.TransformPoint(gunPointPosition), rotation, transform, false);
        PlayGunAudio();
        StartCoroutine(PlayBulletAudio());
        Bullet bulletScript;

        switch (currentGunInfo.gunType)
        {
            case GunType.SHOTGUN:
                // Fires seven pellets, for i from -3 to 3. Each pellet's direction is turned i*2
                // degrees about z, giving a fan from -6 to +6 degrees. Each start point is also
                // shifted up to 0.5 units along the firing line.
                for (int i = -3; i <= 3; i++)
                {
                    bulletScript = bulletManager.GetBullet(isMainCha);
                    // Unparenting puts the bullet in world space, so it does not follow the gun or
                    // its owner after being fired.
                    bulletScript.transform.SetParent(null);
                    bulletScript.transform.position = transform.TransformPoint(gunPointPosition)+ direction*UnityEngine.Random.Range(-0.5f,0.5f);
                    bulletScript.transform.localScale = Vector3.one;
                    bulletScript.Fire(Quaternion.Euler(new Vector3(0, 0, i * 2)) * direction, lastFaceDirection);
                }
                break;
            case GunType.GATLIN:
                bulletScript = bulletManager.GetBullet(isMainCha);
                bulletScript.transform.SetParent(null);
                // Turning the firing direction 90 degrees about z makes the offset perpendicular
                // to it. Gatling rounds therefore leave from up to 0.5 units above or below the
                // muzzle.
                bulletScript.transform.position = transform.TransformPoint(gunPointPosition) + Quaternion.Euler(new Vector3(0, 0, 90))*direction * UnityEngine.Random.Range(-0.5f, 0.5f);
                bulletScript.transform.localScale = Vector3.one;
                bulletScript.transform.localRotation = bulletRotation;
                bulletScript.Fire(direction, lastFaceDirection);
                break;
            default:
                bulletScript = bulletManager.GetBullet(isMainCha);
                bulletScript.transform.SetParent(null);
                bulletScript.transform.position = transform.TransformPoint(gunPointPosition);
                bulletScript.transform.localScale = Vector3.one;
                bulletScript.transform.localRotation = bulletRotation;
                bulletScript.Fire(direction, lastFaceDirection);
                break;
        }
        // Guns other than ids 0 and 1 eject a single cartridge 0.1 s after the frame of the shot.
        // Ids 0 and 1 eject theirs in Reload instead.
        yield return null;
        if (currentGunInfo.id != 0 && currentGunInfo.id != 1)
        {
            yield return new WaitForSeconds(0.1f);
            CartridgeOff();
        }
    }

    /// <summary>
    /// Chooses the shot sound by gun type only, and the count passed to PlayRandomTone differs per
    /// type. The magic gun reuses an OTHER tone, and types not listed play nothing.
    /// </summary>
    void PlayGunAudio()
    {
        switch (currentGunInfo.gunType)
        {
            case GunType.SHOTGUN:
                AudioManager.Instance.PlayRandomTone(ToneType.gunshot2SHOTGUN1, 3);
                break;
            case GunType.GATLIN:
                AudioManager.Instance.PlayTone(ToneType.gunshot5GATLIN);
                break;
            case GunType.ARLMG:
                AudioManager.Instance.PlayRandomTone(ToneType.gunshot3ARLMG1, 6);
                break;
            case GunType.OTHER:
                AudioManager.Instance.PlayTone(ToneType.gunshot4OTHER5);
                break;
            case GunType.SMG:
                AudioManager.Instance.PlayRandomTone(ToneType.gunshot0SMG1, 4);
                break;
            case GunType.SNIPER:
                AudioManager.Instance.PlayRandomTone(ToneType.gunshot1SNIPER1, 6);
                break;
            case GunType.MAGICGUN:
                AudioManager.Instance.PlayRandomTone(ToneType.gunshot4OTHER1, 3);
                break;
        }
    }

    /// <summary>
    /// The whiz follows the shot after 0.3 s. A CreateGun call in between stops it.
    /// </summary>
    IEnumerator PlayBulletAudio()
    {
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlayRandomTone(ToneType.bulletwhiz1, 3);
    }


    /// <summary>
    /// The default of -1 stands for defaultGunId. The prefab is read from game data, or else loaded
    /// from Resources as "Prefab/Gun/GUN" plus the id and cached back into game data, so later
    /// swaps skip the load.
    /// </summary>
    public void CreateGun(int gunId = -1)
    {
        if (gunId == -1)
        {
            gunId = defaultGunId;
        }
        // Stopping every coroutine here also cancels a pending Reload, ThrowGun or ShootBullet
        // from the old gun, so they cannot act on the new gun's state. ThrowGun calls this itself,
        // after giving the thrown object a timed Destroy.
        StopAllCoroutines();
        GameObject gunPrefab = DataCenter.Instance.GameData.gunInfoArray[gunId].gunPrefab;
        if (gunPrefab == null)
        {
            gunPrefab = Resources.Load("Prefab/Gun/GUN" + gunId) as GameObject;
            gameData.gunInfoArray[gunId].gunPrefab=gunPrefab;
        }

        // GunOff is raised with the outgoing gun's id before its object is destroyed. On the first
        // call there is no old gun, so no event is raised.
        if (currentGunObj != null)
        {
            if (null != GunOff)
                GunOff(currentGunInfo.id);
            Destroy(currentGunObj);
        }

        // The new gun is attached at this transform's origin with unit local scale. Its muzzle and
        // cartridge offsets from GunItem are therefore in this transform's space, which is how
        // ShootBullet and CartridgeOff use them.
        currentGunObj = Instantiate(gunPrefab);

        currentGunObj.transform.SetParent(transform);
        currentGunObj.transform.localPosition = Vector3.zero;
        currentGunObj.transform.localScale = Vector3.one;
        var gunItem = currentGunObj.GetComponent<GunItem>();
        gunItem.Init(gunId, characterManager.IsBoss);
        gunPointPosition = gunItem.gunPointOffset;
        cartridgePosition = gunItem.cartridgeOffset;
        currentGunInfo = gameData.gunInfoArray[gunId];

        // Outside the home scene the owner must have a BasicAttack_GunShoot, and its attack
        // interval becomes this gun's fire rate.
        if (SceneLoader.Instance.CurrentSceneType != SceneType.home_scene)
        {
            GetComponentInParent<BasicAttack_GunShoot>().attackTime = gameData.gunInfoArray[gunId].fireRate;
        }

        if (null != GunOn)
            GunOn(currentGunInfo.id);

        // Passing true includes inactive child renderers, so parts switched on later still draw on
        // the owner's sorting layer.
        SpriteRenderer[] sprList = currentGunObj.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < sprList.Length; i++)
        {
            sprList[i].sortingLayerName = characterManager.SortingLayerName;
        }
        // The cartridge sprite is looked up by the gun type's integer value, so bulletInfoArray
        // needs an entry at every GunType value used.
        cartridgeManager.Init(gameData.bulletInfoCollection.bulletInfoArray[(int)currentGunInfo.gunType].cartridgeSprite);
        float damage = gameData.gunInfoArray[gunId].damage;
        // The bullet manager is reinitialised only for Player or Enemy owners.
        if (characterType == CharacterType.Player)
        {
            bulletManager.Init(CharacterType.Player, currentGunInfo.gunType,damage);
        }
        else if(characterType == CharacterType.Enemy)
        {
            bulletManager.Init(CharacterType.Enemy, currentGunInfo.gunType, damage);
        }
        // Each type selects a muzzle effect and a sound. The sound is picked by position in
        // Enum.GetValues: a base index plus gunId modulo a count. For example, a SHOTGUN with id 7
        // takes the value at 10 + 7 % 3 = 11.
        switch (currentGunInfo.gunType)
        {
            case GunType.OTHER:
                shootParticle = EffectType.PistolFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(19 + (gunId % 16)));
                break;
            case GunType.SHOTGUN:
                shootParticle = EffectType.ShotgunFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(10 + (gunId % 3)));
                break;
            case GunType.ARLMG:
                shootParticle = EffectType.SideAutoFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(13 + (gunId % 6)));
                break;
            case GunType.SNIPER:
                shootParticle = EffectType.SniperFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(4 + (gunId % 6)));
                break;
            case GunType.SMG:
                shootParticle = EffectType.SMGAutoFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(0 + (gunId % 4)));
                break;
            case GunType.GATLIN:
                shootParticle = EffectType.MachineGunAutoFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(25 + (gunId % 2)));
                break;
            case GunType.MAGICGUN:
                shootParticle = EffectType.SmokyFire;
                gunShootSound = (ToneType)(Enum.GetValues(typeof(ToneType)).GetValue(0 + (gunId % 4)));
                break;
        }
        // Ammo is refilled and the lockout cleared only after the new gun is fully set up.
        bulletCount = currentGunInfo.capacity;
        gunPrepare = false;

        myAnimator = currentGunObj.GetComponent<Animator>();
        recoil = gameData.gunInfoArray[currentGunInfo.id].recoil;
    }
    /// <summary>
    /// 子弹数量为0时进行默认武器的重新装弹
    /// </summary>
    IEnumerator Reload()
    {
        // Both branches wait 2 s in total, and guns 0 and 1 split the wait to eject their
        // cartridge burst halfway. Capacity is added to the remaining count, so a count of -2 with
        // capacity 10 becomes 8.
        AudioManager.Instance.PlayTone(ToneType.noammo);
        if (currentGunInfo.id == 0 || currentGunInfo.id == 1)
        {
            yield return new WaitForSeconds(1f);
            CartridgeOff();
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }
        bulletCount += gameData.gunInfoArray[currentGunInfo.id].capacity;

        // Clearing gunPrepare lets Fire and animation events through again. If CreateGun stops
        // this coroutine first, CreateGun clears the flag instead.
        gunPrepare = false;
    }

    /// <summary>
    /// 子弹数量为0时进行抛出动作并创建默认武器
    /// </summary>
    IEnumerator ThrowGun()
    {
        // The 0.4 s delay overlaps the GUN_OFF clip that RunOutOfBullet starts in the same call.
        yield return new WaitForSeconds(0.4f);

        // A new physics object shows the gun's profile sprite on the owner side's projectile
        // layer. It carries a ThrowGun component with the gun's damage and facing.
        GameObject go = new GameObject();
        if (characterType == CharacterType.Player)
        {
            go.layer = LayerMask.NameToLayer("CharacterProjectile");
        }
        else
        {
            go.layer = LayerMask.NameToLayer("EnemyProjectile");
        }
        SpriteRenderer spr = go.AddComponent<SpriteRenderer>();
        spr.sprite = gameData.gunInfoArray[currentGunInfo.id].profileSprite;
        spr.sortingLayerName = "GunOff";

        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        Rigidbody2D rgd2d = go.AddComponent<Rigidbody2D>();
        Vector3 parentPosition = Vector3.zero;
        int lastFaceDirection = 0;

        IMob parentImob = null;

        if (characterType == CharacterType.Player)
        {
            parentPosition = parentCharacter.transform.position;
            lastFaceDirection = parentCharacter.LastFacedDirection;
            parentImob = parentCharacter;
        }
        else if (characterType == CharacterType.Enemy)
        {
            parentPosition = parentEnemy.transform.position;
            lastFaceDirection = parentEnemy.LastFacedDirection;
            parentImob = parentCharacter;

        }

        ThrowGun tg = go.AddComponent<ThrowGun>();
        tg.damage = currentGunInfo.damage;
        tg.direction = lastFaceDirection;
        // The thrown gun starts one unit ahead of the owner in the facing direction and one unit
        // up.
        go.transform.position = parentPosition + new Vector3(lastFaceDirection, 1, 0);

        Vector2 direction = new Vector2(lastFaceDirection != 0 ? lastFaceDirection : 1, 0);
        // Velocity is (facing, 1) times 10, so facing -1 gives (-10, 10). A force of (10 times
        // facing, 10) is then added at world point (0, 1), and a gravity scale of 3 brings the gun
        // down.
        rgd2d.velocity = (new Vector2(0, 1)+direction * 1) * 10;
        go.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(10 * direction.x, 10), new Vector2(0, 1));
        rgd2d.bodyType = RigidbodyType2D.Dynamic;
        rgd2d.gravityScale = 3;

        // The thrown object removes itself after 5 seconds. The timed Destroy is set before
        // CreateGun, which stops every coroutine here, this one included.
        Destroy(go, 5f);
        CreateGun();
    }

    /// <summary>
    /// Ejects at the cartridge offset in world space with a random velocity whose spread grows with
    /// the gun type. The range runs from 20 sideways and 100 to 200 up for most OTHER guns, to 200
    /// sideways and 250 to 500 up for snipers. Guns 0 and 1 throw five cartridges using int ranges,
    /// -100 to 99 sideways and 100 to 149 up, because the int Random.Range excludes its maximum.
    /// MAGICGUN has no case and ejects nothing.
    /// </summary>
    protected void CartridgeOff()
    {
        Vector3 point = this.transform.TransformPoint(cartridgePosition);
        switch (currentGunInfo.gunType)
        {
            case GunType.OTHER:
                if (currentGunInfo.id == 0 || currentGunInfo.id == 1)
                {
                    cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(100, 150)));
                    cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(100, 150)));
                    cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(100, 150)));
                    cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(100, 150)));
                    cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(100, 150)));
                }
                else
                {
                    cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-1f, 1f) * 20, UnityEngine.Random.Range(1f, 2f) * 100));
                }
                break;
            case GunType.SMG:
            case GunType.ARLMG:
            case GunType.GATLIN:
                cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-1f, 1f) * 100, UnityEngine.Random.Range(1f, 2f) * 150));
                break;
            case GunType.SHOTGUN:
                cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-1f, 1f) * 150, UnityEngine.Random.Range(1f, 2f) * 200));
                break;
            case GunType.SNIPER:
                cartridgeManager.AddCartridge(point, new Vector2(UnityEngine.Random.Range(-1f, 1f) * 200, UnityEngine.Random.Range(1f, 2f) * 250));
                break;
        }
    }

    /// <summary>
    /// Plays the same whiz tone as PlayBulletAudio, but passes a count of 10 to PlayRandomTone.
    /// </summary>
    void BulletWhiz()
    {
        AudioManager.Instance.PlayRandomTone(ToneType.bulletwhiz1, 10);
    }


    protected void PlayGunAnimation(GunAnimation animation)
    {
        // The animator is fetched from the current gun object on every call, because CreateGun
        // replaces that object.
        myAnimator = currentGunObj.GetComponent<Animator>();
        switch (animation)
        {
            case GunAnimation.RELOAD:
                myAnimator.Play("GUN_RELOAD");
                currentAnimation = GunAnimation.RELOAD;
                break;
            case GunAnimation.THROW_GRENADE:
                myAnimator.Play("GUN_THROW");
                currentAnimation = GunAnimation.THROW_GRENADE;
                break;
            case GunAnimation.THROW_GUN:
                myAnimator.Play("GUN_OFF");
                currentAnimation = GunAnimation.THROW_GRENADE;
                break;
            case GunAnimation.SHOOT:
                myAnimator.Play("GUN_SHOOT");
                currentAnimation = GunAnimation.SHOOT;
                int scaleX = 0;
                Vector3 direction = Vector3.zero;
                if (characterType == CharacterType.Player)
                {
                    scaleX = parentCharacter.LastFacedDirection;
                    direction = new Vector3(scaleX != 0 ? scaleX : 1, 0, 0);
                }
                else if (characterType == CharacterType.Enemy)
                {
                    scaleX = parentEnemy.LastFacedDirection;
                    direction = new Vector3(scaleX != 0 ? scaleX : 1, 0, 0);
                }

                // Recoil pushes opposite the facing: facing 1 sends -1 together with the gun's
                // recoil value.
                if (null != OnRecoil)
                {
                    OnRecoil(-scaleX, recoil);
                }

                // Kicks the gun scaleX*3 degrees about z over 0.02 s, then tweens it back to zero
                // over 0.05 s. Facing 0 gives no kick.
                currentGunObj.transform.DORotate(new Vector3(0, 0, scaleX * 3), 0.02f).OnComplete(() => {
                    currentGunObj.transform.DORotate(Vector3.zero, 0.05f);
                });
                break;
            case GunAnimation.IDLE0:
                myAnimator.Play("GUN_IDLE_0");
                currentAnimation = GunAnimation.IDLE0;
                break;
            case GunAnimation.IDLE1:
                myAnimator.Play("GUN_IDLE_1");
                currentAnimation = GunAnimation.IDLE1;
                break;
            case GunAnimation.WALK:
                // Returns early while already walking, so repeated walk events do not call Play
                // again.
                if (currentAnimation == GunAnimation.WALK)
                    return;
                myAnimator.Play("GUN_WALK");
                currentAnimation = GunAnimation.WALK;
                break;
            case GunAnimation.START:
                myAnimator.Play("GUN_START");
                currentAnimation = GunAnimation.START;
                break;
        }
    }
    /// <summary>
    /// Public entry for the owner's attack. It leaves currentAnimation at SHOOT, which mutes
    /// AnimationStateChanged until PlayIdleAnimation or another gun animation runs.
    /// </summary>
    public void PlayShootAnimation()
    {
        PlayGunAnimation(GunAnimation.SHOOT);
    }

    /// <summary>
    /// Does nothing when the gun is already idle. Otherwise Random.Range(0, 2) picks IDLE0 or IDLE1
    /// with equal chance, and leaving SHOOT this way lets owner events through again.
    /// </summary>
    public void PlayIdleAnimation()
    {
        if (currentAnimation == GunAnimation.IDLE0 || currentAnimation == GunAnimation.IDLE1)
            return;

        int idle = UnityEngine.Random.Range(0, 2);
        if (idle == 0)
        {
            PlayGunAnimation(GunAnimation.IDLE0);
        }
        else
        {
            PlayGunAnimation(GunAnimation.IDLE1);
        }
    }

    /// <summary>
    /// Maps the owner's animation events onto the gun. Events are ignored while reloading or
    /// throwing, when there is no gun, during a shoot override and after a shot. A throw override
    /// plays the grenade throw, walk plays WALK, and jump or airborne play START. Idle and any
    /// other state leave the gun as it is.
    /// </summary>
    protected void AnimationStateChanged(object sender, AnimationEventArgs args)
    {
        // Returns early if an event arrives before Start has stored the character manager.
        if (characterManager == null)
        {
            return;
        }
        if (gunPrepare || currentGunObj == null)
        {
            return;
        }

        if (args.OverrideState == AnimationState.GUN_SHOOT.AsString() || currentAnimation == GunAnimation.SHOOT)
        {
            return;
        }
        if (args.OverrideState == AnimationState.GUN_THROW.AsString())
        {
            PlayGunAnimation(GunAnimation.THROW_GRENADE);
            return;
        }
        switch (args.State)
        {
            case AnimationState.IDLE:
            case AnimationState.IDLE_ALT0:
            case AnimationState.IDLE_ALT1:
            case AnimationState.IDLE_ALT2:
            case AnimationState.IDLE_ALT3:
            case AnimationState.IDLE_ALT4:
            case AnimationState.IDLE_ALT5:
                break;
            case AnimationState.WALK:
                PlayGunAnimation(GunAnimation.WALK);
                break;
            case AnimationState.JUMP:
            case AnimationState.AIRBORNE:
                PlayGunAnimation(GunAnimation.START);
                break;

        }
    }
}
