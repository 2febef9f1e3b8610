/*
 * Moves a character on the ground at one fixed speed, either left, right or stopped, taken from
 * the digital horizontal axis. The direction is mirrored while gravity is flipped. Speed comes
 * from the Init movement data and may be reduced by the map friction read in Awake. After
 * collisions, PostCollisionDoMove snaps the character to the ground unless it rotates to slopes.
 * Each LosingControl call picks one of four idle animations at random, and AnimationState shows
 * that idle while there is no input.
 */
using UnityEngine;

namespace PlatformerPro
{
    public class GroundMovement_MultiIdle : GroundMovement, IFlippableGravityMovement
    {
        /// <summary>
        /// Stays 0 without map data, which leaves speed unscaled.
        /// </summary>
        float friction;
        
        AnimationState idleState;

        // The Movement Factory will set these values based on the player preferences
        [TaggedProperty("groundSpeedLimit")]
        [TaggedProperty("speedLimit")]
        [TaggedProperty("agility")]
        public float speed;								    // the run speed of the character.

        private const string Name = "Digital/MultiIdle";
        private const string Description = "Ground movement which has only 3 speeds: NONE, LEFT and RIGHT";

        protected const int SpeedIndex = 0;
        private const int MovementVariableCount = 1;


        protected const float DefaultSpeed = 5f;


        void Awake()
        {
            if(DataCenter.Instance.CurrentMapData != null)
            friction = DataCenter.Instance.CurrentMapData.friction;
        }        

        public static MovementInfo Info
        {
            get
            {
                return new MovementInfo(Name, Description);
            }
        }

        public override void DoMove()
        {
            float speed = this.speed;

            // Only friction above 2 slows the character, so this never speeds it up. For example,
            // speed 5 at friction 4 gives 5 × 2/4 = 2.5, while friction 2 or below keeps 5.
            if (friction > 2)
            {
                speed *= 2f / friction;
            }

            if (character.Input.HorizontalAxisDigital == 1)
            {
                // With gravity flipped the axis is mirrored, so a right input moves the character
                // toward negative x.
                character.SetVelocityX(character.IsGravityFlipped ? -speed : speed);
                character.Translate((character.IsGravityFlipped ? -speed : speed) * TimeManager.FrameTime, 0f);
            }
            else if (character.Input.HorizontalAxisDigital == -1)
            {
                character.SetVelocityX(character.IsGravityFlipped ? speed : -speed);
                character.Translate((character.IsGravityFlipped ? speed : -speed) * TimeManager.FrameTime, 0f);
            }
            else
            {
                character.SetVelocityX(0f);
            }
        }

        public override void PostCollisionDoMove()
        {
            // We should snap to the ground in the PostCollisionDoMove method (which
            // gets invoked before ExtendedUpdate) so that any slope rotation will take
            // effect in time for the next call to LateUpdate
            if (enabled == true && character.rotateToSlopes == false)
            {
                // Characters that rotate to slopes are not snapped here.
                SnapToGround();
            }
        }

        // This performs any basic set up required.
        public override Movement Init(Character character)
        {
            AssignReferences(character);
            return this;
        }

        // This sets movement specific variables.
        public override Movement Init(Character character, MovementVariable[] movementData)
        {
            AssignReferences(character);

            // Read in the movement data
            if (movementData != null && movementData.Length >= MovementVariableCount)
            {
                speed = movementData[SpeedIndex].FloatValue;
            }
            else
            {
                Debug.LogError("No speed has been set");
            }
            return this;
        }

        // This returns the animation state that the player's sprite should have.
        public override AnimationState AnimationState
        {
            get
            {

                // Idle needs action button 0 in the UP state and no horizontal input. Any other
                // state of that button, such as DOWN or HELD, shows WALK even when standing still.
                if (character.Input.GetActionButtonState(0) == ButtonState.UP
                    && character.Input.HorizontalAxisDigital == 0)
                {
                    return idleState;
                }
                else
                    return AnimationState.WALK;
            }
        }

        // Returns the direction the character is facing (-1 = left, 1 = right).
        public override int FacingDirection
        {
            get
            {

                // Facing follows the input and is mirrored under flipped gravity. The try covers
                // only the non-flipped branch, falling back to the path controller's direction if
                // reading the input throws.
                if (character.IsGravityFlipped)
                {
                    return -character.Input.HorizontalAxisDigital;
                }
                else
                try
                {
                    return character.Input.HorizontalAxisDigital;
                }
                catch (System.Exception)
                {
                    return character.GetComponent<CharacterPathController>().direction;
                }

            }
        }

        public override void LosingControl()
        {
            base.LosingControl();
            
            // Random.Range(0, 4) yields 0 to 3, so the default case is never reached. The idle
            // chosen here holds until the next loss of control.
            switch (Random.Range(0, 4))
            {
                case 0:
                    idleState = AnimationState.IDLE;
                    break;
                case 1:
                    idleState = AnimationState.IDLE_ALT0;
                    break;
                case 2:
                    idleState = AnimationState.IDLE_ALT1;
                    break;
                case 3:
                    idleState = AnimationState.IDLE_ALT2;
                    break;

                default:
                    break;
            }
        }
    }
}
