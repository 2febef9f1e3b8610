// Small replacement of the PlatformerPro framework: enums, small data types, input base, time, rays, projectiles.
using System;
using UnityEngine;

namespace PlatformerPro
{
    public enum ButtonState { NONE, DOWN, HELD, UP }
    /// <summary>
    /// Holds only the states the game uses; PlatformerPro's AnimationState lists many more.
    /// </summary>
    public enum AnimationState { IDLE, IDLE_ALT0, IDLE_ALT1, IDLE_ALT2, IDLE_ALT3, IDLE_ALT4, IDLE_ALT5, WALK, JUMP, DOUBLE_JUMP, AIRBORNE, JETPACK, GUN_SHOOT, GUN_THROW, NONE }
    public enum EnemyState { DEFAULT, GROUND, AIR, FALLING, DAMAGED, DEAD }
    public enum AttackLocation { ANY }
    public enum RaycastType { FOOT, HEAD }
    public enum KeyType { NONE }
    public enum DamageType { PHYSICAL }
    public enum GrenadeType { EXPLODE_ON_HIT }

    /// <summary>AsString() of an animation state: its name (also the Animator state name).</summary>
    public static class AnimationStateExtensions
    {
        public static string AsString(this AnimationState state) { return state.ToString(); }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class TaggedPropertyAttribute : Attribute { public TaggedPropertyAttribute(string tag) { } }
    public class MovementInfo { public MovementInfo(string name, string description) { } }
    [Serializable] public class MovementVariable { public float FloatValue; public bool BoolValue; public int IntValue; }
    public class DamageInfo { }
    public class StandardInputData { }
    public class SceneEventArgs : EventArgs { }
    public class ItemEventArgs : EventArgs { }
    public class ButtonEventArgs : EventArgs { public ButtonState State; public void UpdateButtonState(ButtonState state) { State = state; } }
    public class AnimationEventArgs : EventArgs { public AnimationState State { get; set; } public string OverrideState { get; set; } }

    public interface IMob { }
    public interface IHurtable { void Damage(DamageInfo info); IMob Mob { get; } }
    public interface IFlippableGravityMovement { }
    public interface ITouchButton { }

    /// <summary>Frame time of the framework: Unity's scaled delta time.</summary>
    public class TimeManager
    {
        static TimeManager instance;
        public static TimeManager Instance { get { return instance ?? (instance = new TimeManager()); } }
        public static float FrameTime { get { return Time.deltaTime; } }
        /// <summary>
        /// Only switches Time.timeScale between 0 and 1 and ignores showPauseMenu; PlatformerPro's
        /// TimeManager pause can also bring up its pause menu.
        /// </summary>
        public void TogglePause(bool showPauseMenu) { Time.timeScale = Time.timeScale > 0f ? 0f : 1f; }
    }

    /// <summary>Abstract input read by the movements; the game's MobielInput implements it.</summary>
    public abstract class Input : MonoBehaviour
    {
        public static bool multiTouchEnabled { get; set; }
        public abstract float HorizontalAxis { get; }
        public abstract int HorizontalAxisDigital { get; }
        public abstract ButtonState HorizontalAxisState { get; }
        public abstract float VerticalAxis { get; }
        public abstract int VerticalAxisDigital { get; }
        public abstract ButtonState VerticalAxisState { get; }
        public abstract ButtonState JumpButton { get; }
        public abstract ButtonState RunButton { get; }
        public abstract ButtonState PauseButton { get; }
        public abstract ButtonState ActionButton { get; }
        public abstract ButtonState GetActionButtonState(int buttonIndex);
        public abstract void ForceButtonState(int buttonIndex, ButtonState state);
        public abstract bool AnyKey { get; }
        public abstract bool SetKey(KeyType type, KeyCode keyCode);
        public abstract bool SetKey(KeyType type, KeyCode keyCode, int keyNumber);
        public abstract KeyCode GetKeyForType(KeyType type, int keyNumber);
        public abstract string GetAxisForType(KeyType type);
        public abstract bool SetAxis(KeyType type, string axis, bool reverseAxis);
        public abstract bool SaveInputData();
        public abstract bool LoadInputData(string dataName);
        public abstract void LoadInputData(StandardInputData data);
        public abstract float AltHorizontalAxis { get; }
        public abstract int AltHorizontalAxisDigital { get; }
        public abstract ButtonState AltHorizontalAxisState { get; }
        public abstract float AltVerticalAxis { get; }
        public abstract int AltVerticalAxisDigital { get; }
        public abstract ButtonState AltVerticalAxisState { get; }
    }

    /// <summary>One body ray: ends at Extent from the owner's position, starts Length back inside the body, reaches LookAhead beyond.</summary>
    public class BasicRaycast
    {
        public RaycastType RaycastType;
        public Vector2 Extent;
        public float Length, LookAhead;
        public int Mask;
        public bool Disabled;
        readonly Transform owner;

        public BasicRaycast(Transform owner, RaycastType type, Vector2 extent, float length, float lookAhead, int mask)
        {
            this.owner = owner; RaycastType = type; Extent = extent; Length = length; LookAhead = lookAhead; Mask = mask;
        }

        public RaycastHit2D[] GetRaycastHits()
        {
            if (Disabled) return new RaycastHit2D[0];
            Vector2 d = new Vector2(0f, RaycastType == RaycastType.HEAD ? 1f : -1f);
            RaycastHit2D hit = Physics2D.Raycast((Vector2)owner.position + Extent - d * Length, d, Length + LookAhead, Mask);
            return hit.collider != null ? new[] { hit } : new RaycastHit2D[0];
        }
    }

    public class PlatformCollisionArgs { public BasicRaycast RaycastCollider; public float Penetration; }

    /// <summary>A platform enemies may ride; plain geometry never claims the collision.</summary>
    public class Platform : MonoBehaviour
    {
        public virtual bool Collide(PlatformCollisionArgs args) { return false; }
        public virtual void Parent(IMob mob) { }
        public virtual void UnParent(IMob mob) { }
    }

    /// <summary>
    /// These are empty components in this stub; the PlatformerPro classes of these names carry
    /// behaviour.
    /// </summary>
    public class Gravity : MonoBehaviour { }
    public class BaseCollisions : MonoBehaviour { }
    public class ItemManager : MonoBehaviour { }
    public class ProjectileHitBox : MonoBehaviour { }

    /// <summary>A thrown body moved by its Rigidbody2D; removed after its life time.</summary>
    public class Projectile : MonoBehaviour
    {
        public float speed = 10f, lifeTime = 3f;
        float age;
        protected virtual float LifeTime { get { return lifeTime; } }

        /// <summary>
        /// Only sets the Rigidbody2D velocity, ignoring damageAmount, damageType and character, so
        /// the projectile deals no damage; PlatformerPro's projectile carries that damage to what
        /// it hits.
        /// </summary>
        public void Fire(int damageAmount, DamageType damageType, Vector2 direction, IMob character)
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body == null) body = gameObject.AddComponent<Rigidbody2D>();
            body.velocity = direction.normalized * speed;
        }

        public void Finish() { }

        protected void Update()
        {
            if ((age += Time.deltaTime) >= LifeTime) Destroy(gameObject);
        }
    }

    /// <summary>A projectile that explodes (is removed) on a hit or after triggerDelay seconds.</summary>
    public class GrenadeProjectile : Projectile
    {
        public bool destroyOnEnemyHit, destroyOnSceneryHit, rotate;
        public float destroyDelay, triggerDelay = 2f;
        public ProjectileHitBox projectileHitBox;
        public GrenadeType grenadeTrigger;
        protected override float LifeTime { get { return triggerDelay; } }

        void Awake() { if (GetComponent<Rigidbody2D>() == null) gameObject.AddComponent<Rigidbody2D>(); }
        void OnCollisionEnter2D(Collision2D col) { if (grenadeTrigger == GrenadeType.EXPLODE_ON_HIT) Destroy(gameObject); }
    }
}
