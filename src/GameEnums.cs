using System;
using UnityEngine;

/// <summary>Stored as object_info.type.</summary>
public enum ObjectType { Coin, Gun, Decorate, PowerUpProps, SpecialReward }

/// <summary>Stored as object_info.etype; none (0) for guns and power-ups.</summary>
public enum DecorateType { none, Hair, UpperCloth, Pants, Shose, EyeDecorate, MouthDecorate }

/// <summary>Index into GameData.achievementArray and achievement.aid (Clearance = 8).</summary>
public enum AchievementType { Killer, Bomberman, PropsNum, ShootingStar, BountyHunter, DemonHunter, CoinReward, WatchAds, Clearance, WeaponMaster, FashionInsider, GameTimes, ShootingMaster }

/// <summary>Index into powerUpPropsArray; MAX is a box without a power-up.</summary>
public enum PowerUpPropsType { SpeedUp, JetPack, Shield, AddLife, MiniMize, ThreeJump, Transparent, MAX }

/// <summary>Index into bulletInfoArray.</summary>
public enum GunType { SMG, SNIPER, SHOTGUN, ARLMG, OTHER, GATLIN, MAGICGUN }

public enum CharacterType { Player, Enemy }

public enum LevelMod { Normal, OnlyBoom, Bonus, Boss, Target }

public enum EffectType { MissonComplete, MissonFailed, JetpackFire, DoubleJumpCircle, BoxExplosion, Disappear, ShootTarget, Bleed, PistolFire, ShotgunFire, SideAutoFire, SniperFire, SMGAutoFire, MachineGunAutoFire, SmokyFire }

/// <summary>Index into ClaimTimerHelper.claimTimerArray.</summary>
public enum ClaimTimerType { DailyGift, FreeChest, SpecialReward1, SpecialReward2 }

/// <summary>Store product id by name; index into GameData.iapProductArray.</summary>
public enum IabProductType { none, coin_pack_1, coin_pack_2, coin_pack_3, coin_pack_4, coin_pack_5, special_pack_1, special_pack_2, item_tier_1, item_tier_2, item_tier_3 }

public enum CameraModel { Shake, MoveWithPlayer }

public enum CellType { }

public enum SceneType { start_scene, home_scene, fight_scene }

public enum GunAnimation { START, RELOAD, THROW_GRENADE, THROW_GUN, SHOOT, IDLE0, IDLE1, WALK }

public enum ShowType { PLAYER, WEAPON, CLOTHES, HAIR, PANTS, SHOES, DECORATE, OTHER_GUN, SMG_GUN, SHOT_GUN, ARLMG_GUN, SNIPER_GUN }

public enum AdsPosition { GameMiddle }

/// <summary>Index into EnemyAi_JumpAndShoot.raycastConfigArray.</summary>
public enum AIProbeType { HeadUp, HeadLeft, HeadRight, HeadLeftUp, HeadRightUp, FootDown, FootLeft, FootRight, FootLeftNear, FootRightNear }

public enum Direction { Up, Down, Left, Right }

/// <summary>AIs of this type target enemyTeamList; Player, so enemies hunt the player team.</summary>
public static class AICharacterType
{
    public const CharacterType ENEMY = CharacterType.Player;
}

/// <summary>One probe ray of the enemy AI.</summary>
[Serializable]
public class AIRaycastConfig
{
    public Vector3 offset;
    public Direction direction;
    public float length;
}
