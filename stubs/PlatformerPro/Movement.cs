// Small replacement of the PlatformerPro framework: player movements and the basic attack loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformerPro
{
    /// <summary>A way of moving the Character; the Character runs the active one once per frame.</summary>
    public abstract class Movement : MonoBehaviour
    {
        public MovementVariable[] movementData;   // passed to Init(Character, MovementVariable[])
        protected Character character;

        public virtual Movement Init(Character character) { AssignReferences(character); return this; }
        public virtual Movement Init(Character character, MovementVariable[] movementData) { return Init(character); }
        protected void AssignReferences(Character character) { this.character = character; }
        public virtual void DoMove() { }
        public virtual void PostCollisionDoMove() { }
        public virtual bool ForceMaintainControl() { return false; }
        public virtual void LosingControl() { }
        public virtual bool ShouldApplyGravity { get { return true; } }
        public virtual float CurrentGravity { get { return character.DefaultGravity; } }
        public virtual AnimationState AnimationState { get { return AnimationState.IDLE; } }
        public virtual int AnimationPriority { get { return 0; } }
        public virtual string OverrideState { get { return null; } }
        public virtual int FacingDirection { get { return 0; } }
        /// <summary>
        /// Registers nothing in this stub, so HandleGravityFlipped is never called; PlatformerPro
        /// hooks the movement up to gravity-flip events here.
        /// </summary>
        protected void AddGravityFlipHandler() { }
        protected virtual void HandleGravityFlipped(object sender, EventArgs e) { }
    }

    /// <summary>Movement used while the Character stands on ground.</summary>
    public abstract class GroundMovement : Movement
    {
        protected void SnapToGround() { character.SnapToGround(); }
    }

    /// <summary>Marker: while enabled, holding the stick down on ground drops the Character through passthrough layers.</summary>
    public class GroundMovement_PassDownHeld : GroundMovement { }

    /// <summary>Movement used while the Character is in the air; it also owns jumping.</summary>
    public abstract class AirMovement : Movement
    {
        public virtual bool WantsAirControl() { return false; }
        public virtual bool WantsJump() { return false; }
        public virtual void DoJump() { }
        public virtual void DoOverridenJump(float newHeight, int newJumpCount) { }
        protected virtual void MoveInX(float horizontalAxis, int horizontalAxisDigital, ButtonState runButton) { }
        protected virtual void MoveInY() { }
    }

    /// <summary>One attack of a BasicAttacks list (input button, timing, animation override, optional projectile).</summary>
    [Serializable]
    public class BasicAttackData
    {
        public string name = "Attack";
        public int actionButton = 1;
        public float attackTime = 0.5f, coolDown;
        public AnimationState animation = AnimationState.GUN_THROW;
        public GameObject projectilePrefab;
        public Vector2 projectileOffset = new Vector2(0.5f, 1f), projectileDirection = new Vector2(1f, 1f);
        public int damage = 1;
    }

    /// <summary>Attacks polled by the Character: the first ready attack whose button is down runs for its attackTime.</summary>
    public class BasicAttacks : Movement
    {
        [SerializeField] protected List<BasicAttackData> attacks = new List<BasicAttackData>();
        protected float currentAttackTimer;
        protected float[] cooldownTimers;
        int current = -1;

        public virtual bool IsAttacking { get { return current >= 0; } }
        public virtual string ActiveAttackName { get { return IsAttacking ? attacks[current].name : null; } }
        public virtual float ActiveAttackNormalisedTime { get { return IsAttacking ? 1f - currentAttackTimer / attacks[current].attackTime : -1f; } }
        public virtual AttackLocation ActiveAttackLocation { get { return AttackLocation.ANY; } }
        public virtual bool ActiveAttackHasHit { get { return false; } }
        public override AnimationState AnimationState { get { return IsAttacking ? attacks[current].animation : AnimationState.NONE; } }
        public override string OverrideState { get { return IsAttacking ? AnimationState.AsString() : null; } }
        protected virtual void PostInit() { }
        public virtual bool WantsAttack() { return Ready() >= 0; }
        public virtual bool WantsToSetAnimationState() { return false; }
        public virtual bool BlockJump() { return false; }
        public virtual bool BlockWall() { return false; }
        public virtual bool BlockClimb() { return false; }
        public virtual bool BlockSpecial() { return false; }
        /// <summary>
        /// CheckLocation and CheckConditions accept every attack in this stub, and AttackLocation
        /// holds only ANY; PlatformerPro's BasicAttacks also checks whether the attack may run
        /// where the character is, on the ground or in the air, and its extra conditions.
        /// </summary>
        protected bool CheckLocation(BasicAttackData attackData) { return true; }
        protected bool CheckInput(BasicAttackData attackData) { return character != null && character.Input != null && character.Input.GetActionButtonState(attackData.actionButton) == ButtonState.DOWN; }
        /// <summary>
        /// Always true and ConsumeAmmo does nothing in this stub, so attacks never run out;
        /// PlatformerPro's BasicAttacks can require and use up ammo.
        /// </summary>
        protected virtual bool CheckAmmo(BasicAttackData attackData) { return true; }
        protected virtual void ConsumeAmmo(BasicAttackData attackData) { }
        protected bool CheckConditions() { return true; }

        public virtual bool Attack()
        {
            int i = Ready();
            if (i < 0) return false;
            StartCoroutine(DoAttack(i));
            return true;
        }

        int Ready()
        {
            if (!enabled || currentAttackTimer > 0f) return -1;
            for (int i = 0; i < attacks.Count; i++)
                if ((cooldownTimers == null || cooldownTimers.Length <= i || cooldownTimers[i] <= 0f) && CheckLocation(attacks[i])
                    && CheckInput(attacks[i]) && CheckAmmo(attacks[i]) && CheckConditions()) return i;
            return -1;
        }

        IEnumerator DoAttack(int i)
        {
            BasicAttackData data = attacks[i];
            if (cooldownTimers == null || cooldownTimers.Length != attacks.Count) cooldownTimers = new float[attacks.Count];
            current = i;
            currentAttackTimer = Mathf.Max(data.attackTime, 0.001f);
            ConsumeAmmo(data);
            if (data.projectilePrefab != null)
            {
                Transform body = character != null ? character.transform : transform;
                int dir = character != null ? character.LastFacedDirection : 1;
                Vector3 at = body.position + new Vector3(data.projectileOffset.x * dir, data.projectileOffset.y, 0f);
                Projectile p = Instantiate(data.projectilePrefab, at, Quaternion.identity).GetComponent<Projectile>();
                if (p != null) p.Fire(data.damage, DamageType.PHYSICAL, new Vector2(data.projectileDirection.x * dir, data.projectileDirection.y), character);
            }
            while (currentAttackTimer > 0f) { yield return null; currentAttackTimer -= Time.deltaTime; }
            string ended = OverrideState;
            current = -1;
            currentAttackTimer = 0f;
            if (character != null) { character.RemoveAnimationOverride(ended); character.OnChangeAnimationState(); character.FinishedAttack(); }
            for (cooldownTimers[i] = data.coolDown; cooldownTimers[i] > 0f; cooldownTimers[i] -= Time.deltaTime) yield return null;
        }
    }
}
