// Small replacement of the PlatformerPro framework: Enemy, its movements and its AI.
using UnityEngine;

namespace PlatformerPro
{
    /// <summary>Enemy body: feet rays, gravity fallback and the State setter that hands control to the ground or air EnemyMovement.</summary>
    public class Enemy : MobBase
    {
        public bool characterCanFall = true, detectSideCollisions, continueMovementOnFall, switchCollidersOnDirectionChange, enemyInteractsWithPlatforms;
        public float customGravity = -20f, terminalVelocity = -20f, groundedLookAhead = 0.1f;
        public LayerMask geometryLayerMask = 1 << 9;
        public Vector2 leftFootPosition = new Vector2(-0.2f, 0f), rightFootPosition = new Vector2(0.2f, 0f);
        public float feetLength = 0.5f;

        protected float invulnerableTimer = -1f;
        protected bool grounded;
        protected int currentFacingDirection;
        protected EnemyMovement movement, deathMovement;
        protected EnemyAI enemyAi;
        protected Platform parentPlatform;
        protected PlatformCollisionArgs platformCollisionArgs = new PlatformCollisionArgs();
        protected BasicRaycast leftFoot, rightFoot;
        EnemyMovement groundMovement, airMovement;
        EnemyState state;

        public EnemyState State
        {
            get { return state; }
            protected set
            {
                state = value;
                EnemyMovement next = value == EnemyState.GROUND ? groundMovement : value == EnemyState.AIR ? airMovement : null;
                if (next == null || next == movement) return;
                if (movement != null) movement.LosingControl();
                next.GainingControl();
                movement = next;
            }
        }
        public AnimationState AnimationState { get { return animState; } protected set { SetAnimation(value); } }
        public EnemyAI AI { get { return enemyAi; } }
        public bool Grounded { get { return grounded; } }
        public bool IsInvulnerable { get { return invulnerableTimer > 0f; } }
        public float Gravity { get { return customGravity; } }
        public int FacingDirection { get { return LastFacedDirection; } }
        public float SlopeTargetRotation { get; protected set; }
        public float PreviousRotation { get; protected set; }
        public int GroundLayer { get; protected set; }

        protected void Awake() { Setup(); }
        protected void Start() { if (movement == null) Setup(); }

        void Setup()
        {
            enemyAi = GetComponent<EnemyAI>();
            leftFoot = new BasicRaycast(transform, RaycastType.FOOT, leftFootPosition, feetLength, groundedLookAhead, geometryLayerMask);
            rightFoot = new BasicRaycast(transform, RaycastType.FOOT, rightFootPosition, feetLength, groundedLookAhead, geometryLayerMask);
            foreach (EnemyMovement m in GetComponents<EnemyMovement>())
            {
                m.Init(this);
                if (airMovement == null && m.GetType().Name.Contains("Air")) airMovement = m; else if (groundMovement == null) groundMovement = m;
            }
            movement = groundMovement;
        }

        protected virtual void DoUpdate() { }
        protected virtual void DecideOnNextMovement() { }
        /// <summary>
        /// ApplyGravity and ApplyFeetCollisions do nothing in this stub, so DoBaseCollisions
        /// neither pulls the enemy down nor lands it unless a subclass overrides them;
        /// PlatformerPro's Enemy does both in these methods.
        /// </summary>
        public virtual void ApplyGravity() { }
        public virtual void ApplyFeetCollisions() { }

        // Feet (no hits while rising), then sides, then gravity unless the air movement applies its own.
        protected void DoBaseCollisions()
        {
            leftFoot.Disabled = rightFoot.Disabled = Velocity.y > 0f;
            ApplyFeetCollisions();
            if (detectSideCollisions) ApplySideCollisions();
            if (!grounded && State != EnemyState.AIR) ApplyGravity();
        }

        protected void ApplySideCollisions() { }   // no walls: the game's platforms are one-way boxes

        protected void SwitchColliders() { leftFoot.Extent.x = -leftFoot.Extent.x; rightFoot.Extent.x = -rightFoot.Extent.x; }

        public void SwitchDirection() { LastFacedDirection = -LastFacedDirection; Flip(); }
    }

    /// <summary>A way of moving an Enemy, chosen by Enemy.State.</summary>
    public abstract class EnemyMovement : MonoBehaviour
    {
        protected Enemy enemy;

        public virtual EnemyMovement Init(Enemy enemy) { this.enemy = enemy; return this; }
        public virtual bool DoMove() { return false; }
        public virtual void GainingControl() { }
        public virtual bool LosingControl() { return false; }
        public virtual AnimationState AnimationState { get { return AnimationState.IDLE; } }
        public virtual bool ShouldSnapToGround { get { return enemy.Velocity.y <= 0f; } }
    }

    /// <summary>Enemy brain: Sense then Decide the next EnemyState.</summary>
    public abstract class EnemyAI : MonoBehaviour
    {
        Enemy owner;
        protected Enemy enemy { get { if (owner == null) owner = GetComponentInParent<Enemy>(); return owner; } }

        public virtual bool Sense() { return true; }
        public virtual EnemyState Decide() { return EnemyState.DEFAULT; }
        public virtual bool UpdateTimer() { return false; }
        public virtual void Damaged() { }
    }
}
