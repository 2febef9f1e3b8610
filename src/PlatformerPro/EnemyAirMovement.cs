using UnityEngine;
using PlatformerPro;
using QuameVik;

namespace PlatformerPro
{
	/// <summary>
	/// Enemy air movement driven by EnemyAi_JumpAndShoot flags: KEYUP jumps or fires the jetpack,
	/// KEYLEFT/KEYRIGHT move, KEYSHOOT shoots. It mirrors the player double-jump logic but uses
	/// enemy.Gravity directly, with no relative jump gravity and no gravity flip.
	/// </summary>
	public class EnemyAirMovement : EnemyMovement
	{
        public float speed;

        EnemyAi_JumpAndShoot enemyAi;
        BasicAttack_GunShoot gunShootAttack;        

        protected float initialVelocity;							// The initaial jump velocity used to reach the jump height during the jump.
        protected int jumpCount;                                    // How many times the character has jumped since last being grounded
        protected float expectedJumpPeak = 0;
        protected float doubleJumpInitialVelocity;
        protected bool showJumpStartedAnimation;
        protected bool jumpStart;

        public bool canDoubleJump;
        public float jumpHeight;		
        public int maxDoubleJumpCount;
        public float doubleJumpHeight;

        public int JumpCount { get { return jumpCount; } }

        private float jumpTimer;

        public float jetpackAcceleration = 45f;
        public float maxSpeed = 5;

        public override EnemyMovement Init(Enemy enemy)
	    {
            // Only the double-jump velocity is fixed here; the first-jump velocity is recomputed
            // in each DoJump. enemy.Gravity must be negative for a real root.
            doubleJumpInitialVelocity = Mathf.Sqrt(-2f * enemy.Gravity * doubleJumpHeight);

            return base.Init(enemy);
	    }

	    void Start()
	    {
            enemyAi = GetComponent<EnemyAi_JumpAndShoot>();
            gunShootAttack = GetComponentInChildren<BasicAttack_GunShoot>();	        
	    }

        public override bool DoMove()
        {
            jumpTimer += Time.deltaTime;

            // The jump is decided before moving, so MoveInY uses the new velocity in the same
            // frame; shooting is checked last.
            if (WantsJump())
            {
                DoJump();
            }

            if (jumpStart)
            {
                // Same end-of-jump rule as the player movement, with a 0.05 s wait instead of 0.1
                // s.
                if (enemy.PreviousVelocity.y <= 0f && jumpTimer > 0.05f)
                {
                    jumpStart = false;
                }
                showJumpStartedAnimation = true;
            }

            // Update horizontal movement
            MoveInX();

            // Update vertical movement
            MoveInY();

            // Update Shoot Movement
            if (enemyAi.KEYSHOOT && gunShootAttack.WantsAttack() == true)
            {
                gunShootAttack.Attack();

            }

            return true;
        }

        // Does nothing.
        public override void GainingControl()
        {

        }

        public override bool LosingControl()
        {
            jumpCount = 0;
            jumpStart = false;
            return false;
        }


        protected void MoveInX()
        {
            if (enemyAi.KEYRIGHT == true)
            {
                enemy.SetVelocityX(speed);
                enemy.Translate(speed * TimeManager.FrameTime, 0f);
            }
            else if (enemyAi.KEYLEFT == true)
            {
                enemy.SetVelocityX(-speed);
                enemy.Translate(-speed * TimeManager.FrameTime, 0f);
            }
            else
            {
                enemy.SetVelocityX(0f);
            }
        }

        // should be called by Move
        protected void MoveInY()
        {
            if (!enemy.Grounded)
            {
                if (IsJetPackEngaged())
                {
                    enemy.AddVelocity(0f, TimeManager.FrameTime * enemy.Gravity);

                }
            }

            if (enemyAi.characterManager.ActiveJetpack && enemyAi.KEYUP)
            {
                enemy.AddVelocity(0f, jetpackAcceleration * TimeManager.FrameTime);

                if (enemy.Velocity.y > maxSpeed)
                {
                    enemy.SetVelocityY(maxSpeed);
                }
            }
            // apply gravity by reducing the y velocity
            else if (!enemy.Grounded || enemy.Velocity.y > 0f)
            {
                // Same peak approach as the player version: plain gravity when falling, before any
                // jump or at the peak; otherwise the speed needed to reach expectedJumpPeak.
                // Example: 1 unit left with gravity -20 gives sqrt(40) ≈ 6.32.
                if (enemy.Velocity.y <= 0f || jumpCount < 1 || expectedJumpPeak - enemy.transform.position.y <= 0)
                {
                    enemy.AddVelocity(0f, TimeManager.FrameTime * enemy.Gravity);
                }
                else
                {
                    // NOTE: Use standard velocity formula (v*v = u*u + 2*a*s) to find velocity such that s == m_expectedHeightAboveGround - transform.position.y
                    float requiredVelocity = Mathf.Sqrt(-2f * (expectedJumpPeak - enemy.transform.position.y) * enemy.Gravity);

                    if ((requiredVelocity * TimeManager.FrameTime) < 0.001f)
                    {
                        requiredVelocity = 0.001f / TimeManager.FrameTime;
                    }

                    enemy.SetVelocityY(requiredVelocity);
                }
            }
            else if (!jumpStart)
            {
                enemy.SetVelocityY(0f);
            }

            enemy.Translate(0, enemy.Velocity.y * TimeManager.FrameTime, true);
        }

        bool WantsJump()
        {
            // Every grounded frame resets jumpCount and jumpStart, which re-arms jumps on landing.
            if (enemy.Grounded)
            {
                LosingControl();
            }

            if (enemyAi.characterManager != null && enemyAi.characterManager.ActiveJetpack)
            {
                return false;
            }

            if (!enemy.Grounded)
            {
                if (enemyAi.RaycastHitForHead())
                {
                    jumpCount = maxDoubleJumpCount;
                    return false;
                }
            }

            if (!enabled)
                return false;

            // canDoubleJump is not consulted: jumps are allowed while jumpCount is 0 or below
            // maxDoubleJumpCount. The effect and tone below play on every call that returns true.
            if ((jumpCount == 0)
                || (jumpCount < maxDoubleJumpCount))
            {
                // or if the button is held
                if (enemyAi.KEYUP
                 || (jumpCount == 0
                 && enemy.Grounded
                 && enemyAi.KEYUP))
                {
                    // and they're not already jumping
                    if (jumpStart == false)
                    {
                        EffectManager.Instance.PlayEffect(EffectType.DoubleJumpCircle, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
                        AudioManager.Instance.PlayTone(ToneType.jump);
                        return true;
                    }
                }

            }

            return false;
        }

        // DoJump is called when WantsJump has returned true.        
        public void DoJump()
        {
            // calculate the upwards velocity needed to reach the desired jump height
            initialVelocity = Mathf.Sqrt(-2f * enemy.Gravity * jumpHeight);
            jumpStart = true;
            jumpCount++;
            jumpTimer = 0;
            // if the character was on the ground we have to set the number of jumps to 1 so that the character can jump again more than once
            if (!enemy.Grounded && (jumpCount < 2))
            {
                // A first jump made while already airborne counts as 2, so it uses the double-jump
                // height.
                jumpCount = 2;
            }
            // if the character has performed 2 jumps increase the upwards velocity to that of a second jump
            if (jumpCount > 1 && (maxDoubleJumpCount == -1 || jumpCount <= maxDoubleJumpCount))
            {                
                expectedJumpPeak = enemy.transform.position.y + doubleJumpHeight;
                enemy.SetVelocityY(doubleJumpInitialVelocity);
            }
            else
            {
                expectedJumpPeak = enemy.transform.position.y + jumpHeight;
                enemy.SetVelocityY(initialVelocity);
            }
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

                    // Even counts show JUMP and odd counts DOUBLE_JUMP. The head ray in WantsJump
                    // raises a ground jump's count to maxDoubleJumpCount one frame after take-off.
                    if (jumpCount % 2 == 0)
                        return AnimationState.JUMP;
                    else
                        return AnimationState.DOUBLE_JUMP;
                }
                else
                    return AnimationState.IDLE;
            }
        }

        public bool IsJetPackEngaged()
        {
            if (enemyAi.characterManager.ActiveJetpack)
            {
                if (enemyAi.KEYUP)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
