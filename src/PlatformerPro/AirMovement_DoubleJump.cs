using UnityEngine;
using System;
using QuameVik;

namespace PlatformerPro
{
    /// <summary>
    /// Air movement with fixed air speed and a jump that aims for a fixed height. Extra jumps in
    /// the air are allowed up to maxDoubleJumpCount. When the CharacterManager reports an active
    /// jetpack, jumping is replaced by thrust while the jump button is down or held.
    /// </summary>
    public class AirMovement_DoubleJump : AirMovement, IFlippableGravityMovement
    {
        // ===================================================================================
        // Movement
        // ===================================================================================

        [TaggedProperty("agility")]
        [TaggedProperty("speedLimit")]
        public float airSpeed;
        protected float initialVelocity;							// The initaial jump velocity used to reach the jump height during the jump.
        protected float readyToJumpTimer = 0;	                    // Timer to track how long the character has been readyToJump.

        // The Movement Factory will set these values based on the player preferences
        [TaggedProperty("agility")]
        [TaggedProperty("jumpHeight")]
        public float jumpHeight;								    // The height the character should reach by holding the jump button.
        public float relativeJumpGravity;						    // Multiply gravity by this amount when calculating the jump.
        public float groundedLeeway;						        // How long the character has been considered grounded/on a ladder
        [TaggedProperty("canDoubleJump")]
        public bool canDoubleJump = false;							// Whether the character should be able to "double jump"
        protected UnityEngine.Collider2D currentHeadCollider;

        [TaggedProperty("doubleJumpHeight")]
        [TaggedProperty("jumpHeight")]
        [TaggedProperty("agility")]
        public float doubleJumpHeight;					            // Maximum height character can reach by holding jump button a second time (during the jump only)
        /// <summary>
        /// The count includes the ground jump, so a value of 2 means one ground jump plus one air
        /// jump. -1 means no limit.
        /// </summary>
        [TaggedProperty("maxDoubleJumpCount")]
        public int maxDoubleJumpCount;								// How many times the character can jump in the air
        protected bool jumpStart;
        protected bool showJumpStartedAnimation;
        protected int jumpCount;									// How many times the character has jumped since last being grounded
        protected float doubleJumpInitialVelocity;

        protected bool jumpWhenButtonHeld = false;					// Whether a jump should happen when the jump button transitions from RELEASED to HELD

        /// <summary>
        /// World y that the current jump aims for; MoveInY slows the rise so it ends here.
        /// </summary>
        protected float expectedJumpPeak = 0;

        protected bool jumpButtonReleased = false;
        public float jetpackFuelConsumption;

        protected ItemManager itemManager;
        protected float subIntFuelUsage;
        public float jetpackAcceleration = 45f;
        public string fuelItemType = "FUEL";
        public float maxSpeed = 5;
        private CharacterManager characterManager;

        private float jumpTimer;

        private const string Name = "Digital/DoubleJump";
        private const string Description = "Air movement which has a fixed jump height and fixed air speed.";

        protected const float DefaultAirSpeed = 5f;
        protected const float DefaultJumpHeight = 2f;
        protected const float DefaultRelativeJumpGravity = 1f;
        protected const float DefaultGroundedLeeway = 0.1f;
        protected const bool DefaultCanDoubleJump = false;
        protected const float DefaultDoubleJumpHeight = 2f;

        /// <summary>
        /// Positions in the MovementVariable array passed to Init. Init needs exactly
        /// MovementVariableCount (10) entries and reads only the ones it uses.
        /// </summary>
        protected const int AirSpeedIndex = 0;
        protected const int JumpHeightIndex = 1;
        protected const int JumpCurveIndex = 2;
        protected const int ShowJumpDetailsIndex = 3;
        protected const int JumpRelativeGravityIndex = 4;
        protected const int GroundedLeewayIndex = 5;
        protected const int CanDoubleJumpIndex = 6;
        protected const int DoubleJumpHeightIndex = 7;
        protected const int JumpWhenButtonHeldIndex = 8;
        protected const int MaxDoubleJumpCountIndex = 9;
        private const int MovementVariableCount = 10;

        protected float m_timer = 0.3f;

        public static MovementInfo Info
        {
            get
            {
                return new MovementInfo(Name, Description);
            }
        }

        private void Awake()
        {
            characterManager = GetComponent<CharacterManager>();
        }

        public override bool ShouldApplyGravity
        {
            get
            {
                // Turn off the default gravity calculations as we're going to calculate our own
                // based on whether the character is jumping or not
                return false;
            }
        }

        public override float CurrentGravity
        {
            get
            {
                // Rising uses gravity scaled by relativeJumpGravity; falling uses DefaultGravity
                // unchanged.
                return (character.Velocity.y < 0) ? (character.DefaultGravity) : (character.DefaultGravity * relativeJumpGravity);
            }
        }

        // Characters want air control if they they're in this movement state and are jumping
        public override bool WantsAirControl()
        {
            if (!enabled)
                return false;

            // The jetpack check comes before the default-air-movement check. Thrust and the rise
            // after it therefore keep air control even when this is the character's default air
            // movement.
            if (characterManager.ActiveJetpack)
            {
                if (IsJetPackEngaged())
                {
                    return true;
                }
                else if (character.Velocity.y > 0)
                {
                    return true;
                }
            }

            if (this == character.DefaultAirMovement)
            {
                return false;
            }


            // Otherwise control is kept only after a jump and while airborne; LosingControl resets
            // jumpCount to 0.
            if (jumpCount > 0 && character.Grounded == false)
                return true;
            else
                return false;
        }

        public virtual bool IsJetPackEngaged()
        {
            if (characterManager.ActiveJetpack)
            {
                // Thrust starts on the press frame (DOWN) and continues while HELD. Without an
                // active jetpack this is always false.
                if (character.Input.JumpButton == ButtonState.DOWN
                    || character.Input.JumpButton == ButtonState.HELD)
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckHeadCollisions()
        {
            // Counts head-ray hits on layers that are in passthroughLayerMask.
            int headCollisionCount = 0;
            for (int i = 0; i < character.Colliders.Length; i++)
            {
                if (character.Colliders[i].RaycastType == RaycastType.HEAD)
                {
                    RaycastHit2D[] hits = character.CurrentCollisions[i];
                    if (hits != null && hits.Length > 0)
                    {                        
                        for (int j = 0; j < hits.Length; j++)
                        {
                            RaycastHit2D hit = hits[j];
                            // Hits without a collider are skipped before the layer is read from
                            // their GameObject.
                            if (hit.collider == null)
                            {
                                continue;
                            }

                            int colliedObjectLayer = hit.collider.gameObject.layer;

                            // Passes only when the bit for the hit object's layer is set in
                            // passthroughLayerMask.
                            if (hit && hit.collider.gameObject != null && ((1 << colliedObjectLayer) & character.passthroughLayerMask) == 1 << colliedObjectLayer)
                            {
                                currentHeadCollider = hit.collider;
                                headCollisionCount++;
                            }
                        }
                    }
                    
                }
            }
            // More than one hit is needed, so a single head ray touching a passthrough layer does
            // not count. currentHeadCollider keeps the last hit found.
            return headCollisionCount > 1;
        }

        // Characters want to jump if the character has already readied up
        public override bool WantsJump()
        {
            // Any frame without the button held re-arms the jump, so one press jumps only once.
            if (character.Input.JumpButton != ButtonState.HELD)
            {
                jumpButtonReleased = true;
            }

            // An active jetpack replaces jumping entirely; the jump button drives thrust instead
            // (see IsJetPackEngaged).
            if (characterManager.ActiveJetpack)
            {
                return false;
            }

            if (!character.Grounded)
            {
                // When airborne with the head in passthrough geometry, setting jumpCount to the
                // limit spends the remaining air jumps.
                if (CheckHeadCollisions())
                {
                    jumpCount = maxDoubleJumpCount;
                    return false;
                }
            }

            // Past this check, the first jump is allowed up to groundedLeeway seconds after
            // leaving the ground. Further jumps need canDoubleJump and jumpCount under
            // maxDoubleJumpCount (-1 means no limit). A jump fires on the HELD state once per press
            // (with jumpWhenButtonHeld, whenever it is held on the ground), and not while jumpStart
            // is still set, so a new press waits until the last jump stops rising.
            if (!enabled)
                return false;

            // if they have just left the ground and have not jumped before
            if ((jumpCount == 0 && character.TimeSinceGroundedOrOnLadder <= groundedLeeway)
                || (canDoubleJump && (maxDoubleJumpCount == -1 || jumpCount < maxDoubleJumpCount)))
            {
                // or if the button is held
                if ((character.Input.JumpButton == ButtonState.HELD && jumpButtonReleased)
                 || (jumpCount == 0
                 && character.Grounded
                 && jumpWhenButtonHeld
                 && character.Input.JumpButton == ButtonState.HELD))
                {
                    // and they're not already jumping
                    if (jumpStart == false)
                    {
                        // The effect and tone play here, so they play on every call that returns
                        // true.
                        EffectManager.Instance.PlayEffect(EffectType.DoubleJumpCircle, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
                        AudioManager.Instance.PlayTone(ToneType.jump);
                        return true;
                    }
                }

            }

            return false;
        }

        // DoJump is called when WantsJump has returned true.        
        public override void DoJump()
        {
            // calculate the upwards velocity needed to reach the desired jump height
            initialVelocity = Mathf.Sqrt(-2f * character.DefaultGravity * relativeJumpGravity * jumpHeight);
            // initialVelocity is recomputed on each jump, while doubleJumpInitialVelocity only
            // changes in Init.
            jumpStart = true;
            jumpButtonReleased = false;
            jumpCount++;
            jumpTimer = 0;
            // if the character was on the ground we have to set the number of jumps to 1 so that the character can jump again more than once
            if (character.TimeSinceGroundedOrOnLadder > groundedLeeway && (jumpCount < 2))
            {
                // Example: walking off a ledge and jumping after the leeway gives 0 -> 1 -> 2. The
                // jump then uses the double-jump height and, with maxDoubleJumpCount 2, leaves no
                // further jumps.
                jumpCount = 2;
            }
            // if the character has performed 2 jumps increase the upwards velocity to that of a second jump
            if (jumpCount > 1 && (maxDoubleJumpCount == -1 || jumpCount <= maxDoubleJumpCount))
            {
                // With flipped gravity the peak lies below the current position.
                expectedJumpPeak = character.transform.position.y + (character.IsGravityFlipped ? -doubleJumpHeight : doubleJumpHeight);
                character.SetVelocityY(doubleJumpInitialVelocity);
            }
            else
            {
                expectedJumpPeak = character.transform.position.y + (character.IsGravityFlipped ? -jumpHeight : jumpHeight);
                character.SetVelocityY(initialVelocity);
            }
        }

        // Called if WantsAirControl returns true
        public override void DoMove()
        {
            // jumpTimer counts the time since the last DoJump.
            jumpTimer += Time.deltaTime;
            if (jumpStart)
            {
                // The jump ends once the previous frame's vertical velocity is zero or below and
                // more than DefaultGroundedLeeway (0.1 s) has passed since DoJump. The wait keeps
                // the launch frames from ending it.
                if (character.PreviousVelocity.y <= 0 && jumpTimer > DefaultGroundedLeeway)
                {
                    jumpStart = false;
                }
                // Set on every frame while jumpStart holds; the AnimationState getter clears it
                // when read.
                showJumpStartedAnimation = true;
            }


            // update the horizontal movement
            MoveInX(character.Input.HorizontalAxis, character.Input.HorizontalAxisDigital, character.Input.RunButton);

            // update the vertical movement
            MoveInY();
        }

        public override Movement Init(Character character)
        {
            AssignReferences(character);

            // Disables the first AirMovement_DoubleJump on the character's GameObject. While
            // disabled, WantsAirControl, WantsJump and ForceMaintainControl return false.
            character.GetComponent<AirMovement_DoubleJump>().enabled = false;

            // calculate the upwards velocity needed to reach the desired jump height
            initialVelocity = Mathf.Sqrt(-2f * character.DefaultGravity * relativeJumpGravity * jumpHeight);
            // DefaultGravity must be negative for a real root. Example: gravity -20,
            // relativeJumpGravity 1 and height 2 give a launch speed of sqrt(80) ≈ 8.94.
            doubleJumpInitialVelocity = Mathf.Sqrt(-2f * character.DefaultGravity * relativeJumpGravity * doubleJumpHeight);

            return this;
        }

        // Sets movement specific variables.
        public override Movement Init(Character character, MovementVariable[] movementData)
        {
            AssignReferences(character);

            // On any other length the error is logged and the current field values are kept;
            // velocities are still derived from them.
            if (movementData != null && movementData.Length == MovementVariableCount)
            {
                airSpeed = movementData[AirSpeedIndex].FloatValue;
                jumpHeight = movementData[JumpHeightIndex].FloatValue;
                relativeJumpGravity = movementData[JumpRelativeGravityIndex].FloatValue;
                groundedLeeway = movementData[GroundedLeewayIndex].FloatValue;
                canDoubleJump = movementData[CanDoubleJumpIndex].BoolValue;
                doubleJumpHeight = movementData[DoubleJumpHeightIndex].FloatValue;
                jumpWhenButtonHeld = movementData[JumpWhenButtonHeldIndex].BoolValue;
                maxDoubleJumpCount = movementData[MaxDoubleJumpCountIndex].IntValue;
            }
            else
            {
                Debug.LogError("Invalid movement data (GO: " + gameObject.name + "  Movement: " + GetType().Name + ")");
            }

            // calculate the upwards velocity needed to reach the desired jump height
            initialVelocity = Mathf.Sqrt(-2f * character.DefaultGravity * relativeJumpGravity * jumpHeight);
            doubleJumpInitialVelocity = Mathf.Sqrt(-2f * character.DefaultGravity * relativeJumpGravity * doubleJumpHeight);

            // Only this overload registers the gravity-flip handler.
            AddGravityFlipHandler();

            return this;
        }

        // Stop the character losing this state if this method returns true.
        public override bool ForceMaintainControl()
        {
            if (!enabled)
                return false;

            if (jumpStart)
                return true;
            else
                return false;
        }

        public override void LosingControl()
        {
            // Clearing jumpCount here re-arms the ground jump and air jumps the next time this
            // movement is used.
            jumpCount = 0;
            jumpStart = false;
        }

        public override AnimationState AnimationState
        {
            get
            {
                if (IsJetPackEngaged())
                    return AnimationState.JETPACK;

                if (showJumpStartedAnimation)
                {
                    showJumpStartedAnimation = false;

                    // A count of 1 shows JUMP and higher counts show DOUBLE_JUMP, as the jump
                    // height does. A ground jump (count 1) shows JUMP; a walk-off air jump (count 2)
                    // shows DOUBLE_JUMP.
                    if (jumpCount <= 1)
                        return AnimationState.JUMP;
                    else
                        return AnimationState.DOUBLE_JUMP;
                }
                else
                    return AnimationState.IDLE;
            }
        }

        public override int AnimationPriority
        {
            get
            {
                // Priority 5 holds only while showJumpStartedAnimation is set, and reading
                // AnimationState clears that flag. Every other case gives 0.
                if (showJumpStartedAnimation == true)
                    return 5;
                else if (character.Velocity.y >= 0)
                    return 0;
                else
                    return 0;
            }
        }

        public override int FacingDirection
        {
            get
            {
	            // Flipped gravity mirrors the input direction. If reading input throws, the
	            // direction comes from the CharacterPathController.
	            try
	            {
		            if (character.IsGravityFlipped)
		            {
		            	return -character.Input.HorizontalAxisDigital;
		            }
		            else
		            {
		                return character.Input.HorizontalAxisDigital;
		            }
	            }
	            catch (Exception)
	            {
		            return character.GetComponent<CharacterPathController>().direction;
	            }
            }
        }

        // should be called by DoMove
        protected override void MoveInX(float horizontalAxis, int horizontalAxisDigital, ButtonState runButton)
        {
            // Digital input only: full airSpeed or nothing. Velocity is set and the character is
            // also translated directly, so zero input stops horizontal motion at once. Flipped
            // gravity mirrors the sign.
            if (horizontalAxisDigital == 1)
            {
                character.SetVelocityX(character.IsGravityFlipped ? -airSpeed : airSpeed);
                character.Translate((character.IsGravityFlipped ? -airSpeed : airSpeed) * TimeManager.FrameTime, 0f);
            }
            else if (horizontalAxisDigital == -1)
            {
                character.SetVelocityX(character.IsGravityFlipped ? airSpeed : -airSpeed);
                character.Translate((character.IsGravityFlipped ? airSpeed : -airSpeed) * TimeManager.FrameTime, 0f);
            }
            else
            {
                character.SetVelocityX(0f);
            }
        }

        protected override void MoveInY()
        {
            if (!character.Grounded)
            {
                // While airborne with the jetpack engaged, one frame of gravity is applied before
                // the thrust below. The net change per second is jetpackAcceleration plus
                // DefaultGravity, e.g. 45 + (-20) = +25, with upward speed capped at maxSpeed.
                if (IsJetPackEngaged())
                {
                    character.AddVelocity(0f, TimeManager.FrameTime * character.DefaultGravity);
                }
            }

            if (characterManager.ActiveJetpack && IsJetPackEngaged())
            {                
                {
                    character.AddVelocity(0f, jetpackAcceleration * TimeManager.FrameTime);

                    if (character.Velocity.y > maxSpeed)
                    {
                        character.SetVelocityY(maxSpeed);
                    }
                }
            }
            // apply gravity by reducing the y velocity
            else if (!character.Grounded || character.Velocity.y > 0f)
            {
                // Plain gravity applies when falling, before any jump, or once the peak is reached
                // or passed. Otherwise the speed is recomputed each frame from the distance left,
                // e.g. 0.5 units with gravity -20 gives sqrt(20) ≈ 4.47, so the rise slows to a
                // stop at the peak.
                if (character.Velocity.y <= 0f || jumpCount < 1 ||
                    (!character.IsGravityFlipped && expectedJumpPeak - character.transform.position.y <= 0) ||
                    (character.IsGravityFlipped && character.transform.position.y - expectedJumpPeak <= 0))
                {
                    character.AddVelocity(0f, TimeManager.FrameTime * character.DefaultGravity);
                }
                else
                {
                    // NOTE: Use standard velocity formula (v*v = u*u + 2*a*s) to find velocity such that s == m_expectedHeightAboveGround - transform.position.y
                    float requiredVelocity = Mathf.Sqrt(-2f * (character.IsGravityFlipped ? character.transform.position.y - expectedJumpPeak : expectedJumpPeak - character.transform.position.y) * character.DefaultGravity * relativeJumpGravity);

                    // Keeps the rise moving at least 0.001 units per frame near the peak; at a
                    // FrameTime of 0.02 that is a velocity of 0.05.
                    if ((requiredVelocity * TimeManager.FrameTime) < 0.001f)
                    {
                        requiredVelocity = 0.001f / TimeManager.FrameTime;
                    }

                    character.SetVelocityY(requiredVelocity);
                }
            }
            else if (!jumpStart)
            {
                // When grounded and not rising, vertical velocity is zeroed unless a jump is
                // starting, so gravity does not build up on the ground.
                character.SetVelocityY(0f);
            }

            character.Translate(0f, character.Velocity.y * TimeManager.FrameTime, true);
        }

        public override void DoOverridenJump(float newHeight, int newJumpCount)
        {
            // Starts a jump to newHeight above the current position with a caller-chosen count. A
            // count at or above maxDoubleJumpCount leaves no further jumps, unless the limit is
            // -1.
            jumpStart = true;
            jumpCount = newJumpCount;

            float requiredVelocity = Mathf.Sqrt(-2f * character.DefaultGravity * relativeJumpGravity * newHeight);
            expectedJumpPeak = character.transform.position.y + (character.IsGravityFlipped ? -newHeight : newHeight);

            character.SetVelocityY(requiredVelocity);
        }

        protected override void HandleGravityFlipped(object sender, EventArgs e)
        {
            // After a flip, jumpCount is pushed past the limit so no air jumps remain; with no
            // limit (-1) it becomes 1.
            if (maxDoubleJumpCount != -1)
            {
                jumpCount = maxDoubleJumpCount + 1;
            }
            else
            {
                jumpCount = 1;
            }
            // Putting the peak at the current height makes MoveInY treat it as reached and apply
            // plain gravity.
            expectedJumpPeak = transform.position.y;
        }
    }
}
