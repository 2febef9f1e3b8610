// Small replacement of the PlatformerPro framework: the player Character and its frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformerPro
{
    /// <summary>What Character and Enemy share: velocity bookkeeping, world translation, facing and animation events.</summary>
    public abstract class MobBase : MonoBehaviour, IMob
    {
        public Transform visual;                 // child mirrored on facing; defaults to the child "character"
        protected AnimationState animState;
        protected string overrideState;
        string sentOverride;

        public Vector2 Velocity { get; private set; }
        public Vector2 PreviousVelocity { get; protected set; }
        public int LastFacedDirection { get; protected set; } = 1;
        public event EventHandler<AnimationEventArgs> ChangeAnimationState;

        public void SetVelocityX(float x) { if (float.IsFinite(x)) Velocity = new Vector2(x, Velocity.y); }
        public void SetVelocityY(float y) { if (float.IsFinite(y)) Velocity = new Vector2(Velocity.x, y); }
        public void AddVelocity(float x, float y) { SetVelocityX(Velocity.x + x); SetVelocityY(Velocity.y + y); }

        public void Translate(float x, float y, bool applyNow = false)
        {
            if (float.IsFinite(x) && float.IsFinite(y)) transform.position += new Vector3(x, y, 0f);
        }

        public void RemoveAnimationOverride(string state) { if (state == null || state == overrideState) overrideState = null; }

        public void OnChangeAnimationState()
        {
            sentOverride = overrideState;
            if (ChangeAnimationState != null) ChangeAnimationState(this, new AnimationEventArgs { State = animState, OverrideState = overrideState });
        }

        protected void SetAnimation(AnimationState state) { if (state != animState || overrideState != sentOverride) { animState = state; OnChangeAnimationState(); } }

        protected void Flip()
        {
            if (visual == null) visual = transform.Find("character");
            if (visual == null) return;
            Vector3 s = visual.localScale;
            s.x = Mathf.Abs(s.x) * LastFacedDirection;
            visual.localScale = s;
        }
    }

    /// <summary>The player body: each frame senses ground with feet rays, picks ground/air movement and lets it move the body.</summary>
    public class Character : MobBase
    {
        public LayerMask geometryLayerMask = 1 << 9;      // layers that carry the character (Ground)
        public LayerMask passthroughLayerMask = 1 << 9;   // of those, the ones dropped through with pass-down
        public Vector2[] feet = { new Vector2(-0.2f, 0f), new Vector2(0.2f, 0f) };    // foot points from the pivot
        public Vector2[] heads = { new Vector2(-0.2f, 1.5f), new Vector2(0.2f, 1.5f) };
        public float feetLength = 0.5f;        // rays start this far above a foot: landing tolerance from below
        public float groundedLookAhead = 0.1f; // ground this far below a foot still counts
        public float gravity = -20f;
        public float passDownTime = 0.25f;
        public bool rotateToSlopes;

        GroundMovement ground;
        GroundMovement_PassDownHeld passDown;
        AirMovement[] airs;
        BasicAttacks[] attacks;
        Movement active;
        float passDownTimer;

        public Input Input { get; set; }
        public float DefaultGravity { get { return gravity; } }
        public bool Grounded { get; private set; }
        public float TimeSinceGroundedOrOnLadder { get; private set; }
        /// <summary>
        /// Always false in this stub, so gravity never counts as flipped here; PlatformerPro's
        /// Character reports its actual gravity-flip state.
        /// </summary>
        public bool IsGravityFlipped { get { return false; } }
        public AirMovement DefaultAirMovement { get; private set; }
        public BasicRaycast[] Colliders { get; private set; }
        public RaycastHit2D[][] CurrentCollisions { get; private set; }

        void Awake() { Setup(); }
        void Start() { if (ground == null && DefaultAirMovement == null) Setup(); }

        void Setup()
        {
            List<BasicRaycast> rays = new List<BasicRaycast>();
            foreach (Vector2 f in feet) rays.Add(new BasicRaycast(transform, RaycastType.FOOT, f, feetLength, groundedLookAhead, geometryLayerMask));
            foreach (Vector2 h in heads) rays.Add(new BasicRaycast(transform, RaycastType.HEAD, h, feetLength, groundedLookAhead, (int)geometryLayerMask | (int)passthroughLayerMask));
            Colliders = rays.ToArray();
            CurrentCollisions = new RaycastHit2D[Colliders.Length][];
            airs = GetComponentsInChildren<AirMovement>();
            DefaultAirMovement = airs.Length > 0 ? airs[0] : null;
            attacks = GetComponentsInChildren<BasicAttacks>();
            foreach (GroundMovement g in GetComponentsInChildren<GroundMovement>())
                if (g is GroundMovement_PassDownHeld) passDown = (GroundMovement_PassDownHeld)g; else if (ground == null) ground = g;
            foreach (Movement m in GetComponentsInChildren<Movement>()) m.Init(this, m.movementData);
        }

        void Update()
        {
            if (Input == null) { foreach (Input i in UnityEngine.Object.AllComponents<Input>()) if (i.isActiveAndEnabled) { Input = i; break; } }
            float dt = TimeManager.FrameTime;
            if (Input == null || dt <= 0f) return;
            PreviousVelocity = Velocity;
            float y0 = transform.position.y;
            passDownTimer -= dt;
            Grounded = Velocity.y <= 0f && Land(y0);
            if (Grounded && passDown != null && passDown.enabled && Input.VerticalAxis < 0f) { passDownTimer = passDownTime; Grounded = false; }
            TimeSinceGroundedOrOnLadder = Grounded ? 0f : TimeSinceGroundedOrOnLadder + dt;
            for (int i = 0; i < Colliders.Length; i++) CurrentCollisions[i] = Colliders[i].GetRaycastHits();

            bool blockJump = false;
            foreach (BasicAttacks a in attacks)
            {
                if (a.WantsAttack()) { a.Attack(); if (a.OverrideState != null) overrideState = a.OverrideState; }
                blockJump |= a.BlockJump();
            }

            AirMovement jumper = null;
            if (!blockJump) foreach (AirMovement a in airs) if (a.WantsJump()) { jumper = a; break; }
            if (jumper != null) { Activate(jumper); jumper.DoJump(); }
            else if (active == null || !active.ForceMaintainControl())
            {
                Movement next = Grounded || DefaultAirMovement == null ? (Movement)ground : DefaultAirMovement;
                foreach (AirMovement a in airs) if (a.WantsAirControl()) { next = a; break; }
                Activate(next);
            }
            if (active == null) return;

            if (active.ShouldApplyGravity && !Grounded) { AddVelocity(0f, active.CurrentGravity * dt); Translate(0f, Velocity.y * dt, true); }
            active.DoMove();
            Grounded = Velocity.y <= 0f && Land(Mathf.Max(y0, transform.position.y));
            active.PostCollisionDoMove();

            int facing = active.FacingDirection;
            if (facing != 0 && facing != LastFacedDirection) { LastFacedDirection = facing; Flip(); }
            int priority = active.AnimationPriority;
            AnimationState state = active.AnimationState;
            foreach (BasicAttacks a in attacks) if (a.WantsToSetAnimationState() && a.AnimationPriority > priority) state = a.AnimationState;
            SetAnimation(state);
        }

        void Activate(Movement next)
        {
            if (next == active) return;
            if (active != null) active.LosingControl();
            active = next;
        }

        // Feet rays from fromY + feetLength down to groundedLookAhead below the feet; stands the body on the highest top hit.
        bool Land(float fromY)
        {
            int mask = passDownTimer > 0f ? (int)geometryLayerMask & ~(int)passthroughLayerMask : (int)geometryLayerMask;
            Vector3 p = transform.position;
            float top = float.NegativeInfinity;
            foreach (Vector2 f in feet)
            {
                Vector2 origin = new Vector2(p.x + f.x, fromY + f.y + feetLength);
                RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(0f, -1f), origin.y - (p.y + f.y) + groundedLookAhead, mask);
                if (hit.collider != null && hit.fraction > 0f) top = Mathf.Max(top, hit.point.y - f.y);
            }
            if (float.IsNegativeInfinity(top)) return false;
            transform.position = new Vector3(p.x, top, p.z);
            if (Velocity.y < 0f) SetVelocityY(0f);
            return true;
        }

        internal void SnapToGround() { if (Grounded) Grounded = Land(transform.position.y); }

        public void FinishedAttack() { }
    }
}
