/*
 * Declares the data shapes of the game's configuration asset. GameData, a ScriptableObject, holds
 * each other class here, either directly or through nested objects, so one asset carries guns,
 * bullets, decorations, power-ups, purchases, gifts, chest items, home-scene art, achievements and
 * combo sprites. DecorateObject, GunInfo, PowerUpProps and SpecialReward extend PurchaseObject, so
 * they share its cost, unlock, sprite, id and name fields. The classes hold no logic, and Unity
 * fills their public fields when the asset is deserialized.
 */
using System;
using UnityEngine;

/// <summary>
/// Shared purchase and unlock data, also used without a subclass, as in iabCoinPackArray.
/// </summary>
[Serializable]
public class PurchaseObject
{
    public ObjectType purchaseObjectType;
    public bool unlock;
    public bool forReward;
    public int coinCost;
    public IabProductType iapProductType;
    public int unlockAdsAmout;
    /// <summary>
    /// One statement declares two fields, and each sprite is serialized separately.
    /// </summary>
    public Sprite profileSprite, profileSpriteUi;
    public int id;
    public string name;
}

[Serializable]
public class DecorateObject : PurchaseObject
{
    public DecorateType type;
    public bool inUse;
}

[Serializable]
public class DecorateCollection
{
    public DecorateObject[] hairArray;
    public DecorateObject[] upClothArray;
    public DecorateObject[] pantsArray;
    public DecorateObject[] shoseArray;
    public DecorateObject[] eyeDecorateArray;
    public DecorateObject[] mouthDecorateArray;
    public Sprite bossHandSprite;
}


[Serializable]
public class GunStartIndexInfo
{
    public GunType gunType;
    public int startIndex;
}

[Serializable]
public class GunInfo : PurchaseObject
{
    /// <summary>
    /// HideInInspector only hides the field in the Inspector; as a public field it is still
    /// serialized.
    /// </summary>
    [HideInInspector]
    public GameObject gunPrefab;
    public GunType gunType;
    public float damage;
    public float fireRate;
    public int capacity;
    public float weight;
    public float recoil;
    public int bulletPerShoot;
}

[Serializable]
public class BulletInfo
{
    public GunType gunType;
    public Sprite bulletSprite;
    public float lifeTime;
    public float mass;
    public float velocityFactor;
    public Sprite cartridgeSprite;
}

[Serializable]
public class BulletInfoCollection
{
    public BulletInfo[] bulletInfoArray;
    public GameObject trailParticleGameObject;
}

[Serializable]
public class PowerUpProps : PurchaseObject
{
    public PowerUpPropsType type;
    public float activeTime;
    /// <summary>
    /// Like gunPrefab, this field is hidden but still serialized.
    /// </summary>
    [HideInInspector]
    public bool permanent;
    public int count;
}

[Serializable]
public class PowerUpPropsConfig
{
    public float gunLiveTime;
    public float gunBornTime;
    public float powerUpsLiveTime;
    public float powerUpsBornTime;
    public Sprite propBoxSprite;
    public Sprite fixedPositionGunBoxSprite;
    public float timeInScene;
    public PowerUpProps[] powerUpPropsArray;
}

[Serializable]
public class IapProduct
{
    public IabProductType iapProductType;
    public int price;
    public string priceTag;
}

[Serializable]
public class SpecialReward : PurchaseObject
{
    public bool removeAds;
    public int coinCount;
    public int gunId;
    /// <summary>
    /// The field has the same name as its type, which C# permits, so a reward pack can carry a
    /// decoration as well as coins and a gun id.
    /// </summary>
    public DecorateObject DecorateObject;
}

[Serializable]
public class DailyGiftInfo
{
    public int day;
    public int coinCount;
    public bool freeChest;
}

[Serializable]
public class FreeChestItem
{
    public ObjectType type;
    public int coinCount;
    public Sprite profile;
    /// <summary>
    /// These three fields are hidden in the Inspector but are still serialized as public fields.
    /// </summary>
    [HideInInspector]
    public int id;
    [HideInInspector]
    public string tag;
    [HideInInspector]
    public DecorateType decoreateType;
}

[Serializable]
public class HomeSceneInfo
{
    public int currentLevel;
    /// <summary>
    /// Six sprite arrays are declared in one statement.
    /// </summary>
    public Sprite[] bonusDoorSprites, boomDoorSprites, targetDoorSprites, BossDoorSprites, normalDoorSprites, doorNumer;
    public LevelMod[] levelsMode;
    public GameObject[] DoorAnimation;
}

[Serializable]
public class Achievement
{
    public AchievementType type;
    public Sprite profile;
    public int count;
}

[Serializable]
public class ComboNumSprite
{
    public GameObject comboPrefab;
    public Sprite[] comboHitSprites,comboNumberSprites;
}



/// <summary>
/// As a ScriptableObject this exists as an asset. TestSuite loads it from Resources and passes a
/// copy made with Instantiate, not the asset itself, to DataCenter.
/// </summary>
[Serializable]
public class GameData : ScriptableObject
{
    public GunInfo[] gunInfoArray;
    public BulletInfoCollection bulletInfoCollection;
    public IapProduct[] iapProductArray;
    public PurchaseObject[] iabCoinPackArray;
    public SpecialReward[] specialRewardPackArray;
    public DailyGiftInfo[] dailyGiftInfoArray;
    public FreeChestItem[] freeChestItemArray;
    public DecorateCollection DecorateCollection;
    public PowerUpPropsConfig PowerUpPropsConfig;
    public HomeSceneInfo homeSceneInfoObject;
    public Achievement[] achievementArray;
    public ComboNumSprite comboSprites;
    public GunStartIndexInfo[] gunStartIndexInfoArray;
}
