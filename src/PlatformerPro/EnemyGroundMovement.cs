/*
 * Moves an enemy on the ground by reading the key flags of an EnemyAi_JumpAndShoot on the same
 * object. Each DoMove call moves the enemy left or right at a speed scaled by friction and turns
 * it to face the way it moves. It also pulls the enemy down while KEYDOWN is set and it is
 * grounded, and starts a shot on the child BasicAttack_GunShoot when KEYSHOOT is set and the
 * attack accepts. Friction is read once in Awake and the references are found in Start, so DoMove
 * depends on Start having run. LosingControl picks the idle animation that AnimationState shows.
 */
using UnityEngine;
using PlatformerPro;

namespace PlatformerPro
{
    public class EnemyGroundMovement : EnemyMovement
    {
        public float speed;

        EnemyAi_JumpAndShoot enemyAi;
        BasicAttack_GunShoot gunShootAttack;
        
        AnimationState idleState;

        /// <summary>
        /// Stays 0 when there is no map data, and then speed is not scaled.
        /// </summary>
        float friction;
        
        void Awake()
        {
            if (DataCenter.Instance.CurrentMapData != null)
                friction = DataCenter.Instance.CurrentMapData.friction;
        }

        void Start()
        {
            enemyAi = GetComponent<EnemyAi_JumpAndShoot>();
            gunShootAttack = GetComponentInChildren<BasicAttack_GunShoot>();
        }

        public override bool DoMove()
        {

            // A local copy lets the friction scaling apply fresh each frame instead of building up
            // in the field.
            float speed = this.speed;

            // Speed is scaled by 2/friction, so friction 4 halves it and 1 doubles it; unlike
            // GroundMovement_MultiIdle, this applies at every friction value above 0, and 0 leaves
            // it unchanged.
            if (friction > 0)
            {
                speed *= 2f / friction;
            }

            if (enemyAi.KEYRIGHT == true)
            {
                enemy.SetVelocityX(speed);
                enemy.Translate(speed * TimeManager.FrameTime, 0f);

                // The enemy is turned only when its last facing differs from the way it now moves,
                // so it does not flip back and forth every frame.
                if (enemy.LastFacedDirection != 1)
                {
                    enemy.SwitchDirection();
                }
            }
            else if (enemyAi.KEYLEFT == true)
            {
                enemy.SetVelocityX(-speed);
                enemy.Translate(-speed * TimeManager.FrameTime, 0f);

                if (enemy.LastFacedDirection != -1)
                {
                    enemy.SwitchDirection();
                }
            }
            else
            {
                enemy.SetVelocityX(0f);
            }

            // KEYDOWN on the ground adds one frame of gravity and then moves the enemy by the
            // resulting vertical velocity.
            if (enemy.Grounded && enemyAi.KEYDOWN)
            {
                enemy.AddVelocity(0, TimeManager.FrameTime * enemy.Gravity);
                enemy.Translate(0, enemy.Velocity.y * TimeManager.FrameTime, true);
            }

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
            base.LosingControl();
            
            // Random.Range with int bounds excludes the upper bound, so this picks from 0 to 3 and
            // each case has an equal chance.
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

            return false;
        }

        public override AnimationState AnimationState
        {
            get
            {
                // Shooting while standing still also counts as WALK. Before LosingControl first
                // runs, idleState keeps its field default.
                if (!enemyAi.KEYSHOOT && !enemyAi.KEYLEFT && !enemyAi.KEYRIGHT)
                    return idleState;
                else
                    return AnimationState.WALK;
            }
        }
    }
}
