using UnityEngine;
using System.Collections;

namespace PlatformerPro
{
    /// <summary>
    /// A single projectile attack used by both the player and enemies. characterType decides where
    /// input comes from and whose animation override is removed at the end. It is set to Enemy only
    /// when an Enemy component is found in the parents.
    /// </summary>
    public class BasicAttack_GunShoot : BasicAttacks
    {
        private string attackName = "Gun Shoot";
        public float attackTime;
        public float idleTime;

        public AttackLocation attackLocation;                           // Where the character must be to perform the attack.
        public int actionButton;			                            // Which input to monitor to trigger this attack (0 is fire1, 1 is fire2 and so on)
        public bool fireWhenHeld = false;                               // Should a press transition or just the button being held down after an attack is done fire another attack?
        public AnimationState animationState;
        private bool isAttacking;
        private float attackTimer;
        private bool startShoot;
        float idleTimer;

        GunManager gunManager;

        CharacterType characterType;
        Enemy enemy;
        EnemyAi_JumpAndShoot enemyAi;

        public override bool IsAttacking
        {
            get
            {
                return isAttacking;
            }
        }

        public override string ActiveAttackName
        {
            get
            {
                return attackName;
            }
        }

        public override float ActiveAttackNormalisedTime
        {
            get
            {
                // Fraction of attackTime elapsed, e.g. 0.05 of 0.1 s gives 0.5; -1 when not
                // attacking.
                if (isAttacking)
                {
                    return attackTimer / attackTime;
                }
                else
                {
                    return -1f;
                }
            }
        }

        public override AttackLocation ActiveAttackLocation
        {
            get
            {
                if (isAttacking)
                {
                    return attackLocation;
                }
                else
                {
                    return AttackLocation.ANY;
                }
            }
        }

        public override bool ActiveAttackHasHit
        {
            get
            {
                return false;
            }
        }

        // Use this for initialization
        void Start()
        {
            // These overwrite any inspector values: 0.1 s per shot and 5 s before the idle pose.
            gunManager = GetComponent<GunManager>();
            attackTime = 0.1f;
            idleTime = 5f;
            startShoot = true;
            isAttacking = false;
            enemy = GetComponentInParent<Enemy>();
            
            if (enemy != null)
            {
                characterType = CharacterType.Enemy;
                enemyAi = GetComponentInParent<EnemyAi_JumpAndShoot>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // startShoot means the gun is in its shooting pose. After idleTime seconds with no
            // attack ending (each one resets idleTimer), the idle animation plays and startShoot
            // is cleared.
            if (startShoot)
            {
                idleTimer += Time.deltaTime;

                if (idleTimer >= idleTime)
                {
                    startShoot = false;
                    idleTimer = 0f;
                    gunManager.PlayIdleAnimation();
                }
            }
        }

        // This performs any basic set up required.
        public override Movement Init(Character character)
        {
            base.Init(character);

            PostInit();

            return this;
        }

        protected override void PostInit()
        {

        }

        public override bool WantsAttack()
        {
            if (!enabled)
                return false;

            // A non-zero attackTimer means an attack is still running.
            if (attackTimer > 0f)
                return false;

            // Ammo is read from GunManager.BulletCount and is not reduced here.
            if (CheckInput() && gunManager.BulletCount > 0)
            {
                return true;

            }
            return false;

        }

        // Return true/false for whether the code using the attack should set the
        // player's animation state to the attack's preferred animation.
        //
        // Currently the base method always returns false, but this could be modified
        // to support attacks that interfere with the current animation.
        public override bool WantsToSetAnimationState()
        {
            return false;
        }

        public override bool Attack()
        {
            if (CheckInput() && gunManager.BulletCount > 0)
            {
                StartAttack();
                // Returns false whether or not an attack started; IsAttacking reflects the running
                // attack.
                return false;
            }

            Debug.LogWarning("Called Attack() but no suitable attack was found");
            isAttacking = false;
            attackTimer = 0f;
            return false;
        }

        protected void StartAttack()
        {
            // Stops any running DoProjectileAttack so only one runs, then restarts the timer.
            StopAllCoroutines();

            isAttacking = true;
            attackTimer = 0f;

            StartCoroutine(DoProjectileAttack());
        }

        protected IEnumerator DoProjectileAttack()
        {

            // Fires once, on the first frame. From the idle pose (startShoot false) it first waits
            // 0.2 s for the shoot animation. attackTimer advances only once before that wait, so
            // the wait does not count against attackTime.
            bool hasFired = false;

            while (attackTimer < attackTime)
            {
                attackTimer += Time.deltaTime;
                if (!hasFired)
                {
                    gunManager.PlayShootAnimation();

                    if (startShoot == false)
                    {
                        // wait until the animation start to play
                        yield return new WaitForSeconds(0.2f);
                        startShoot = true;
                    }

                    gunManager.Fire();
                    hasFired = true;
                }
                // Yields one frame per loop until attackTime has elapsed.
                yield return true;
            }
            // Only the player path calls FinishedAttack. Resetting idleTimer restarts the 5 s
            // countdown to the idle pose.
            if (characterType == CharacterType.Player)
            {
                character.RemoveAnimationOverride(OverrideState);
                isAttacking = false;
                attackTimer = 0f;
                idleTimer = 0f;

                character.OnChangeAnimationState();
                character.FinishedAttack();
            }
            else
            {
                enemy.RemoveAnimationOverride(OverrideState);
                isAttacking = false;
                attackTimer = 0f;
                idleTimer = 0f;

                enemy.OnChangeAnimationState();
            }

        }

        // Returns the animation state that the character which called this code should have.
        public override AnimationState AnimationState
        {
            get
            {
                if (isAttacking)
                {
                    return animationState;
                }
                else
                {
                    return AnimationState.NONE;
                }
            }
        }

        // Returns the priority of the animation state.
        public override int AnimationPriority
        {
            get
            {
                if (isAttacking)
                {
                    return 10;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override string OverrideState
        {
            get
            {
                // Null while not attacking, so no override name is given.
                return (AnimationState == AnimationState.NONE) ? (null) : (AnimationState.AsString());
            }
        }

        // Stop the character losing this state if this method returns true.
        public override bool ForceMaintainControl()
        {
            
               return false;
        }

        // It's possible to prevent attacks causing gravity to be calculated, but that needs to be
        // an entirely isolated move.
        public override bool ShouldApplyGravity
        {
            get
            {
                return true;
            }
        }

        // Helper Methods:
        public override bool BlockJump()
        {
            
                return false;
        }

        // Returns whether wall climbing should be blocked.
        public override bool BlockWall()
        {
           
               return false;
        }

        // Returns whether ladder climbing should be blocked.
        public override bool BlockClimb()
        {
           
              return false;
        }

        // Returns whether special climbing should be blocked.
        public override bool BlockSpecial()
        {
            
              return false;
        }

        protected bool CheckInput()
        {
            // Players fire on a press, or while the button is held only with fireWhenHeld. Enemies
            // fire whenever the AI's KEYSHOOT flag is set.
            if (characterType == CharacterType.Player)
            {
                if (character.Input.GetActionButtonState(actionButton) == ButtonState.DOWN)
                    return true;

                if (character.Input.GetActionButtonState(actionButton) == ButtonState.HELD && fireWhenHeld)
                    return true;

                return false;
            }

            return enemyAi.KEYSHOOT;
        }
    }
}
