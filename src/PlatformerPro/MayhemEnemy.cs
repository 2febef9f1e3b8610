using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// Base class for all well behaved enemies. Use this or a derivative for most enemy types.
	/// </summary>
	public class MayhemEnemy : Enemy
	{
		private void Update()
		{
			DoUpdate ();
		}
		/// <summary>
		/// Do the main loop of the enemy update cycle.
		/// </summary>
		protected override void DoUpdate ()
		{
			// Set when an earlier step has already called DecideOnNextMovement this frame, so the
			// AI is not asked twice in one update.
			bool justDecidedOnNextMovement = false;

			if (this.enabled)
			{
				// The timer only counts down while it is non-negative and the enemy is alive.
				// Reaching zero ends invulnerability and returns the enemy to its default state.
				if (invulnerableTimer >= 0.0f && State != EnemyState.DEAD)
				{
					invulnerableTimer -= TimeManager.FrameTime;
					if (invulnerableTimer <= 0.0f)
					{
						State = EnemyState.DEFAULT;
						DecideOnNextMovement ();;
						justDecidedOnNextMovement = true;
					}

				}

				// Enemies that can fall run the full collision pass. Others only check side
				// collisions, and only when that is enabled.
				if (characterCanFall)
					DoBaseCollisions ();
				else if (detectSideCollisions)
					ApplySideCollisions ();
					

				// Put the enemy into a falling state if it has no ground beneath it.
				if (characterCanFall && !IsInvulnerable)
				{
					// Landing from a fall resets the state to default and lets the AI choose a
					// move at once, so the enemy does not wait a frame.
					if (!grounded)
					{
						State = EnemyState.FALLING;
						if (!continueMovementOnFall)
						{
							AnimationState = PlatformerPro.AnimationState.WALK;
						}
					}
					else if (State == EnemyState.FALLING)
					{
						State = EnemyState.DEFAULT;
						DecideOnNextMovement ();;
						justDecidedOnNextMovement = true;
					}
				}
				if (!justDecidedOnNextMovement)
					DecideOnNextMovement ();
				// These are stored after the AI decision and before the move runs, so they hold
				// the values from the start of this frame's movement.
				PreviousVelocity = Velocity;

				PreviousRotation = SlopeTargetRotation;
					
				// Both the dead and damaged states are driven by deathMovement. The AI only gets
				// its Damaged call in the damaged state.
				if (State == EnemyState.DEAD && deathMovement != null)
				{
					deathMovement.DoMove ();
					AnimationState = deathMovement.AnimationState;
				}
				else if (State == EnemyState.DAMAGED && deathMovement != null)
				{
					deathMovement.DoMove ();
					AnimationState = deathMovement.AnimationState;
					if (enemyAi != null)
						enemyAi.Damaged ();						
					
				}
				else if (movement != null)
				{
					// Don't move the enemy if it is falling and cannot move while falling.
					if (State != EnemyState.FALLING || continueMovementOnFall)
					{
						movement.DoMove ();
						AnimationState = movement.AnimationState;
					}

				}

				// Colliders are switched only when both the old and new facing are non-zero and
				// differ. A facing of zero never triggers a switch and never overwrites the stored
				// facing.
				if (switchCollidersOnDirectionChange && FacingDirection != 0 && currentFacingDirection != 0 && currentFacingDirection != FacingDirection)
					SwitchColliders ();

				if (FacingDirection != 0)
					currentFacingDirection = FacingDirection;
			}
		}
			
		/// <summary>
		/// Makes a decision based on the AI behaviour.
		/// </summary>
		protected override void DecideOnNextMovement ()
		{
			// Don't decide on the next movement if we are damaged or dead.
			if (enemyAi != null && State != EnemyState.DAMAGED && State != EnemyState.DEAD)
				if (enemyAi.Sense ())
					State =  enemyAi.Decide ();
		}
			
		/// <summary>
		/// Apply gravity to the enemy.
		/// </summary>
		public override void ApplyGravity ()
		{
			// Gravity is skipped while grounded. It is applied when airborne, and the result is
			// clamped so that falling never gets faster than terminalVelocity.
			if(grounded)
				return;
			
			AddVelocity(0.0f, TimeManager.FrameTime * customGravity);
			// Velocity.y is negative when falling, so "less than" means the enemy is falling
			// faster than the limit.
			if(Velocity.y < terminalVelocity)
				SetVelocityY(terminalVelocity);
			
			Translate(0.0f, Velocity.y * TimeManager.FrameTime);
		}

		/// <summary>
		/// Apply vertical platform collisions.
		/// </summary>
		public override void ApplyFeetCollisions()
		{
			// Penetration stays at zero or below. A negative value is how far the feet sit inside
			// the ground.
			float penetration = 0.0f;

			// We want the smallest distance normalized along the direction of the raycasts
			float leftFootClosestHitSoFar = float.MaxValue;
			// An index of -1 means this foot found no valid hit. Hits with a fraction of 0 are
			// ignored.
			int leftFootClosestRaycastIndex = -1;

			float rightFootClosestHitSoFar = float.MaxValue;
			int rightFootClosestRaycastIndex = -1;
			
			// We want the smallest raycast hit of ALL feet raycasts.
			float smallestRaycastHitSoFar = float.MaxValue;
			
			// Averaging trackers
			int numGroundHits = 0;
			float slopeFromPosition = 0.0f;
			float slopeFromRotation = 0.0f;

			// Slope variables
			float angle;

			bool platformCollisionAckTemp = false;

			// A value of -1 means no ground layer was found this pass.
			GroundLayer = -1;
			
			// Reset grounded before computing the ground state
			grounded = false;

			// Find the smallest distance we are penetrating an object in all raycasts.
			RaycastHit2D[] leftFootRaycastHitArray = leftFoot.GetRaycastHits();
			RaycastHit2D[] rightFootRaycastHitArray = rightFoot.GetRaycastHits();
			
			// Only the closest hit along each foot's rays is used. Example: hit fractions of 0.4
			// and 0.2 choose the one at 0.2.
			for(int i = 0; i < leftFootRaycastHitArray.Length; i++)
			{
				if(leftFootRaycastHitArray[i].collider != null && leftFootRaycastHitArray[i].fraction > 0 && leftFootRaycastHitArray[i].fraction < leftFootClosestHitSoFar)
				{
					leftFootClosestHitSoFar = leftFootRaycastHitArray[i].fraction;
					leftFootClosestRaycastIndex = i;
				}
			}
			
			if(leftFootClosestRaycastIndex != -1)
			{
				// This turns the fraction into a distance measured from the foot's end. Example:
				// Length 1, LookAhead 0.5, fraction 0.5 gives 0.75 - 1 = -0.25, meaning 0.25
				// inside the ground.
				float tempPenetration = leftFootRaycastHitArray[leftFootClosestRaycastIndex].fraction * (leftFoot.Length + leftFoot.LookAhead) - leftFoot.Length ;
				
				if(tempPenetration < penetration)
					penetration = tempPenetration;

				#region Platforms

				// See if this enemy should interact with platforms under his feet. Otherwise he will just walk right through them.
				if (enemyInteractsWithPlatforms)
				{
					// If we collided with a platform make sure to attach this guy to the platform
					Platform platformCollider = leftFootRaycastHitArray[leftFootClosestRaycastIndex].collider.GetComponent<Platform>();
					
					if(platformCollider != null)
					{
						// Update the platform collision arguments with data.
						platformCollisionArgs.RaycastCollider = leftFoot;
						platformCollisionArgs.Penetration = tempPenetration;
						
						bool platformCollisionAck = platformCollider.Collide(platformCollisionArgs);
						
						// Only attach to the platform and set the parent if the hit box for the platform was hit.
						
						if(platformCollisionAck && !platformCollisionAckTemp)
						{
							// The enemy leaves its old platform before it is parented to the new
							// one, so it is never registered on two platforms at once.
							if (parentPlatform != null)
								parentPlatform.UnParent(this);

							parentPlatform = platformCollider;
							transform.parent = platformCollider.transform;
							platformCollider.Parent(this);

							platformCollisionAckTemp = true;
						}
						
					}
				}

				#endregion
				
				// The foot counts as grounded if it is inside the ground or within
				// groundedLookAhead above it.
				if(tempPenetration <= groundedLookAhead)
				{
					grounded = true;
					
					if(tempPenetration < smallestRaycastHitSoFar)
						smallestRaycastHitSoFar = tempPenetration;
					
					numGroundHits++;
					
					// Grab the normal of the surface and compute the angle in degrees
					angle = (Mathf.Atan2(leftFootRaycastHitArray[leftFootClosestRaycastIndex].normal.x, leftFootRaycastHitArray[leftFootClosestRaycastIndex].normal.y) * Mathf.Rad2Deg);
					
					// Only use the angle if it is within the maximum slope
					if(angle <= 60.0f && angle >= -60.0f)
						slopeFromPosition = angle;
					
					GroundLayer = leftFootRaycastHitArray[leftFootClosestRaycastIndex].collider.gameObject.layer;
				}
				
			}
			
			for(int i = 0;  i < rightFootRaycastHitArray.Length; i++)
			{
				if(rightFootRaycastHitArray[i].collider != null && rightFootRaycastHitArray[i].fraction > 0 && rightFootRaycastHitArray[i].fraction < rightFootClosestHitSoFar)
				{
					rightFootClosestHitSoFar = rightFootRaycastHitArray[i].fraction;
					rightFootClosestRaycastIndex = i;
				}
			}
			
			if(rightFootClosestRaycastIndex != -1)
			{
				float tempPenetration = rightFootRaycastHitArray[rightFootClosestRaycastIndex].fraction * (rightFoot.Length + rightFoot.LookAhead) - rightFoot.Length ;
				
				if(tempPenetration < penetration)
					penetration = tempPenetration;

				#region Platforms
				// See if this enemy should interact with platforms under his feet. Otherwise he will just walk right through them.
				if (enemyInteractsWithPlatforms)
				{
					// If we collided with a platform make sure to attach this guy to the platform
					Platform platformCollider = rightFootRaycastHitArray[rightFootClosestRaycastIndex].collider.GetComponent<Platform>();
					
					if(platformCollider != null)
					{
						// Update the platform collision arguments with data.
						platformCollisionArgs.RaycastCollider = rightFoot;
						platformCollisionArgs.Penetration = tempPenetration;
						
						bool platformCollisionAck = platformCollider.Collide(platformCollisionArgs);
						
						// Only attach to the platform and set the parent if the hit box for the platform was hit.
						if(platformCollisionAck && !platformCollisionAckTemp)
						{
							// We are still on the same platform, so don't unparent and we are already parented.
							if (parentPlatform == platformCollider)
							{
								platformCollisionAckTemp = true;
							}
							else
							{
								// If we are on the next platform then unparent and reset the new parent platform.
								if (parentPlatform != null)
									parentPlatform.UnParent(this);

								parentPlatform = platformCollider;
								transform.parent = platformCollider.transform;
								platformCollider.Parent(this);

								platformCollisionAckTemp = true;

							}
						}
					}
				}
				#endregion
				
				if(tempPenetration <= groundedLookAhead)
				{
					grounded = true;
					
					if(tempPenetration < smallestRaycastHitSoFar)
						smallestRaycastHitSoFar = tempPenetration;
					
					numGroundHits++;
					
					// Grab the normal of the surface and compute the angle in degrees
					angle = (Mathf.Atan2(rightFootRaycastHitArray[rightFootClosestRaycastIndex].normal.x, rightFootRaycastHitArray[rightFootClosestRaycastIndex].normal.y) * Mathf.Rad2Deg);
					
					// Only use the angle if it is within the maximum slope
					if(angle <= 60.0f && angle >= -60.0f)
						slopeFromRotation = angle;
					
					GroundLayer = rightFootRaycastHitArray[rightFootClosestRaycastIndex].collider.gameObject.layer;
				}
			
			}

			// Snapping to the ground and resolving penetration happen only for JumpAndShoot AI
			// when KEYDOWN is false and the enemy is grounded.
			if ((AI as EnemyAi_JumpAndShoot) != null && !(AI as EnemyAi_JumpAndShoot).KEYDOWN && grounded)
			{
				if (grounded && (Velocity.y <= 0))
				{
					SetVelocityY(0);
				}

				// If the feet are inside the ground, the enemy is pushed up out of it. Otherwise,
				// a living enemy that is not damaged is snapped down by the smallest hit distance.
				if(penetration < 0)
					Translate(0, -penetration);
				else if (grounded && movement.ShouldSnapToGround && State != EnemyState.DEAD && State != EnemyState.DAMAGED)
				{
					Translate(0, -smallestRaycastHitSoFar, true);					
				}
			}

			// Set the slope once after all raycasts have been applied.
			// So the blending isn't happening repeatedly and only 
			// done after all raycasts have been applied.
			if(numGroundHits > 0)
				SlopeTargetRotation =  (slopeFromRotation + slopeFromPosition) / numGroundHits;

			// When no platform acknowledged the collision this pass, the enemy is detached from
			// any platform it was riding.
			if (enemyInteractsWithPlatforms && !platformCollisionAckTemp)
			{
				transform.parent = null;
				if (parentPlatform != null)
				{
					parentPlatform.UnParent(this);
					parentPlatform = null;	
				}
			}
		}

	}
}
