/*
 * Drives an AI fighter by turning what it senses each tick into virtual key flags. Sense clears
 * the flags, picks the nearest prop or team member as target, then sets movement keys from the
 * target's relative height, head and foot raycasts and the arena bounds. Countdown locks then
 * override left, right and up for several ticks, and KEYSHOOT is set when a forward ray meets an
 * IHurtable. Decide reads the flags with the grounded and jetpack state to choose GROUND or AIR,
 * and may cancel a direction and force a jump at a floor gap. Start must run before Sense so the
 * ground bounds are filled.
 */
using UnityEngine;
using System.Collections.Generic;
using PlatformerPro;

/// <summary>
/// 一个跳跃和射击的AI
/// 1.任意角度索敌
/// 2.考虑到地形做一些特殊的判断以符合正常玩家操作习惯
/// </summary>
public class EnemyAi_JumpAndShoot : EnemyAI
{

	#region Enemy AI Default properties

	/// <summary>
	/// The <see cref="EnemyState"/> the enemy is in.
	/// </summary>
    EnemyState enemyState;
    public EnemyState EnemyState
	{
		get
		{
			return enemyState;
		}
	}

	#endregion

	#region Movement
	#endregion

	#region Sensing

	/// <summary>
	/// These transforms indicate whether the enemy is encroaching on terrain
	/// </summary>
	public Transform probeHeadTransform;
	/// <summary>
	/// Head probe types cast from probeHeadTransform and foot probe types from this one, in
	/// RaycastHit.
	/// </summary>
	public Transform probeFootTransform;
	/// <summary>
	/// Which other layers this AI will avoid colliding with when trying to move.
	/// </summary>
	public LayerMask geometryLayerMask;
	/// <summary>
	/// Used only by the firing raycast at the end of Sense, together with sightLayers.
	/// </summary>
	public float sightDistance;
	public LayerMask sightLayers;

	/// <summary>
	/// The AI raycast config array.
	/// </summary>
	public AIRaycastConfig[] raycastConfigArray;

	[HideInInspector()]
	public CharacterManager characterManager;

	#endregion

	#region State Machine
	#endregion

	#region Inputs

	/// <summary>
	/// Every flag is cleared at the start of each Sense, then set by Sense and adjusted by Decide.
	/// </summary>
	[HideInInspector]
	public bool KEYUP, KEYDOWN, KEYLEFT, KEYRIGHT, KEYSHOOT, KEYGRENADE;

	#endregion

	#region  Add More Vars
	/// <summary>
	/// True when the target came from a team list rather than the props list; it keeps its old
	/// value if a search assigns nothing.
	/// </summary>
	bool targetPlayer;
	/// <summary>
	/// MAX_LAYER * 3 gives the 60-tick lock applied after idling.
	/// </summary>
	const int MAX_LAYER = 20;
	const int MAX_HITS = 4;
	/// <summary>
	/// Counted in Sense calls; idleTime grows on each call whose x moved less than MARGIN_TOP and
	/// is never cleared by moving.
	/// </summary>
	const int MAX_IDLETIME = 200;
	/// <summary>
	/// Also serves as the idle threshold and the horizontal alignment tolerance.
	/// </summary>
	const float MARGIN_TOP = 0.3f;
	const float MARGIN_BOTTOM = 1.5f;
	/// <summary>
	/// With bounds -10 and 10 (middle 0) and a fighter target at x 4, optimalx becomes 4 - 1.5 =
	/// 2.5, on the side nearer the middle.
	/// </summary>
	const float MARGIN_PLAYER = 1.5f;
	float prex = 0;
	[HideInInspector]
	public GameObject target = null;
	Character targetCharacter;
	MayhemEnemy targetEnemy;
	int frameCount;
	float optimalx = 0;
	float idleTime = 0;
	/// <summary>
	/// Ticks left during which a key is forced; each is decremented once per Sense in ClearLock.
	/// </summary>
	int lockLeft = 0;
	int lockRight = 0;
	int lockUp = 0;
	float groundLeft;
	float groundRight;
	float groundMiddle;
	#endregion

	// You can change these functions or use the ones in EnemyAI.cs
	private void Awake()
	{
		characterManager = GetComponentInParent<CharacterManager>();
	}

	private void Start()
	{
		// Read once, so the bounds are treated as fixed for this AI's lifetime.
		groundLeft = PlatformData.Instance.boundary.leftTransform.position.x;
		groundRight = PlatformData.Instance.boundary.rightTransform.position.x;
		groundMiddle = (groundLeft + groundRight) / 2;
	}

	#region The State Machine Methods
	/// <summary>Standard State Machine Method - SENSE. return true if you want to continue the state machine or false to escape it.</summary>
	public override bool Sense()
    {
		// Reset
		KEYUP = false;
		KEYDOWN = false;
		KEYLEFT = false;
		KEYRIGHT = false;
		KEYSHOOT = false;
		KEYGRENADE = false;
		Vector3 myPos = characterManager.transform.position;

		#region SearchTarget
		// Target search runs on the first frame, then every 1000 frames, or sooner while there is
		// no target or it is destroyed. A living fighter target is kept until the next periodic
		// search. frameCount is reset to 1 so the cycle restarts.
		if (frameCount++ % 1000 == 0 || Utility.IsDestroyed(target))
		{
			frameCount = 1;
			// Only candidates closer than 5000 can be chosen, and a team member replaces a prop
			// only when strictly closer.
			float dis = 5000;
			// 先找Props
			if (PropsGenerator.Instance != null)
			{
				foreach (var prop in PropsGenerator.Instance.propsList)
				{
					float d = Vector3.Distance(myPos, prop.position);
					if (d < dis)
					{
						dis = d;
						target = prop.gameObject;
						targetPlayer = false;
					}
				}
			}

			// 存储的是自己阵营下的玩家，如果这个玩家是1P和2P，那么enemy不会打2P而BOSS会打2P
			List<CharacterManager> playerlist = null;
			if (characterManager.CharacterType == AICharacterType.ENEMY)
			{
				playerlist = StageManager.Instance.enemyTeamList;
			}
			else
			{
				playerlist = StageManager.Instance.playerTeamList;
			}

			foreach (var player in playerlist)
			{
				float d = Vector3.Distance(myPos, player.transform.position);
				if (d < dis)
				{
					dis = d;
					target = player.gameObject;
					targetPlayer = true;
				}
			}
			// 找到了自己阵营下的目标之后立刻更新组件
			if (targetPlayer)
			{
				targetCharacter = target.GetComponent<Character>();
				targetEnemy = target.GetComponent<MayhemEnemy>();

			}
		}
		
		#endregion

		// With nothing to chase, every key stays released and the state is kept.
		if (Utility.IsDestroyed(target))
		{
			return false;
		}

		Vector3 targetPos = target.transform.position;

		#region DetectionIDLE
		// 侦测到静止
		if (Mathf.Abs(prex - myPos.x) < MARGIN_TOP)
		{
			idleTime += 1;
			if (idleTime >= MAX_IDLETIME)
			{
				idleTime = 0;
				if (targetPos.x < myPos.x)
				{
					lockLeft = MAX_LAYER * 3;
				}
				else
				{
					lockRight = MAX_LAYER * 3;
				}
				idleTime = 0;
			}
		}
		prex = myPos.x;
		#endregion

		#region DetectionOptimalX
		// Target lies from 1.5 below to 0.3 above: steer to optimalx with a 0.4 dead zone, but
		// only more than 1 unit inside the bounds, where Curve takes over.
		if ((targetPos.y <= myPos.y + MARGIN_TOP) && (myPos.y - MARGIN_BOTTOM <= targetPos.y))
		{
			if(targetPlayer)
			{
				int dir = targetPos.x >= groundMiddle ? 1 : -1;
				optimalx = targetPos.x - MARGIN_PLAYER * dir;
			}
			else
			{
				optimalx = targetPos.x;
			}

			if(myPos.x > groundLeft + 1 && myPos.x < groundRight - 1)
			{
				if(optimalx < myPos.x - 0.4f)
				{
					KEYLEFT = true;
				}
				if(optimalx > myPos.x + 0.4f)
				{
					KEYRIGHT = true;
				}
			}
			
			// Inside the dead zone, a tap toward the target turns the facing so the firing ray
			// points at it.
			if((myPos.x > optimalx - 0.4f) && (myPos.x < optimalx + 0.4f))
			{
				if(targetPos.x > myPos.x && enemy.FacingDirection == -1)
				{
					KEYRIGHT = true;
				}
				if(targetPos.x <= myPos.x && enemy.FacingDirection == 1)
				{
					KEYLEFT = true;
				}
			}
		}
		else if(targetPos.y < myPos.y - MARGIN_BOTTOM)
		{
			if (myPos.x > groundLeft + 0.5f  || ((myPos.x > groundLeft - 0.1f) && (!targetPlayer)))
			{
				if (targetPos.x < myPos.x - MARGIN_TOP)
				{
					KEYLEFT = true;
				}
			}

			if (myPos.x < groundRight - 0.5f || ((myPos.x < groundRight + 0.1f) && (!targetPlayer)))
			{
				if (targetPos.x > myPos.x + MARGIN_TOP)
				{
					KEYRIGHT = true;
				}
			}

			// The second clause already covers alignment, so KEYDOWN is set whenever x is within
			// 0.3 of the target or the FootDown probe hits.
			if ((targetPlayer &&
				((myPos.x > targetPos.x - MARGIN_TOP && myPos.x < targetPos.x + MARGIN_TOP)
				&& ((targetCharacter != null && targetCharacter.Grounded) || (targetEnemy != null && targetEnemy.Grounded))))
				 ||
				 ((myPos.x > targetPos.x - MARGIN_TOP && myPos.x < targetPos.x + MARGIN_TOP) || RaycastHit(AIProbeType.FootDown)))
			{
				KEYDOWN = true;
			}
		}
		// 头顶有障碍物
		else if (RaycastHit(AIProbeType.HeadUp))
		{
			KEYUP = true;
		}
		//左上方有障碍物，并且满足条件可以跳跃
		else if (RaycastHit(AIProbeType.HeadLeft) || RaycastHit(AIProbeType.HeadLeftUp))
		{
			KEYUP = true;
			if(enemy.Grounded)
			{
				lockLeft = 30;
			}
		}
		//右上方有障碍物，并且满足条件可以跳跃
		else if (RaycastHit(AIProbeType.HeadRight) || RaycastHit(AIProbeType.HeadRightUp))
		{
			KEYUP = true;
			if (enemy.Grounded)
			{
				lockRight = 30;
			}
		}
		else if(enemyState == EnemyState.AIR)
		{
			if(targetPos.x < myPos.x && lockRight == 0)
			{
				lockLeft = 30;
			}
			else if(targetPos.x > myPos.x && lockLeft == 0)
			{
				lockRight = 30;
			}
		}
		#endregion

		#region Curve
		// Within 1 unit of a bound, head back to the middle. With bounds -10 and 10, x 9.5 gives 0
		// < 9.1, so KEYLEFT and lockLeft 30.
		if(myPos.x <= groundLeft + 1 || myPos.x >= groundRight - 1)
		{
			if (groundMiddle < myPos.x - 0.4f)
			{
				KEYLEFT = true;
				lockLeft = 30;
			}
			if (groundMiddle > myPos.x + 0.4f)
			{
				KEYRIGHT = true;
				lockRight = 30;
			}
		}
		// Past the right edge (within 1 unit for team targets) press up; with a jetpack beyond the
		// edge, keep up pressed for 30 ticks.
		if((myPos.x > groundRight - 1 && targetPlayer) || (myPos.x > groundRight && !targetPlayer))
		{
			if(characterManager.ActiveJetpack && myPos.x > groundRight)
			{
				lockUp = 30;
			}
			KEYUP = true;
		}
		if((myPos.x < groundLeft + 1 && targetPlayer) || (myPos.x < groundLeft && !targetPlayer))
		{
			if(characterManager.ActiveJetpack && myPos.x < groundLeft)
			{
				lockUp = 30;
			}
			KEYUP = true;
		}
		#endregion

		#region ClearLock
		// Only the larger horizontal lock survives, and a tie keeps right; the surviving lock
		// overrides the keys and counts down.
		if (lockRight >= lockLeft)
		{
			lockLeft = 0;
		}
		else
		{
			lockRight = 0;
		}

		if (lockRight > 0)
		{
			KEYRIGHT = true;
			KEYLEFT = false;
			lockRight--;
		}

		if (lockLeft > 0)
		{
			KEYLEFT = true;
			KEYRIGHT = false;
			lockLeft--;
		}

		if (lockUp > 0)
		{
			KEYUP = true;
			KEYDOWN = false;
			lockUp--;
		}
		#endregion

		#region Fire

		// The ray starts 0.6 units ahead along LastFacedDirection; hits on this object are
		// rejected below as well.
		RaycastHit2D hitInfo = Physics2D.Raycast(myPos + enemy.LastFacedDirection * new Vector3(0.6f, 0, 0), new Vector3(enemy.LastFacedDirection, 0, 0), sightDistance, sightLayers);
		if (hitInfo.collider != null)
		{
			GameObject hitObj = hitInfo.collider.gameObject;
			if (hitObj != null)
			{
				// 检测人是否存活
				if (hitObj.GetComponent<IHurtable>() != null && hitObj != gameObject)
				{
					KEYSHOOT = true;
				}
			}
		}
		#endregion

		return true;
    }

	/// <summary>
	/// Grounded with a jetpack, or pressing up under a head obstacle, means AIR; otherwise GROUND,
	/// unless a floor gap follows.
	/// </summary>
	public override EnemyState Decide()
	{
		if (enemy.Grounded)
		{
			if(characterManager.ActiveJetpack)
			{
				enemyState = EnemyState.AIR;
			}
			//如果上方有东西
			else if (KEYUP && RaycastHit(AIProbeType.HeadUp))
			{
				enemyState = EnemyState.AIR;
			}
			//尖端左
			else if(KEYUP && (RaycastHit(AIProbeType.HeadLeft) || RaycastHit(AIProbeType.HeadLeftUp)))
			{
				enemyState = EnemyState.AIR;
			}
			//尖端右
			else if (KEYUP && (RaycastHit(AIProbeType.HeadRight) || RaycastHit(AIProbeType.HeadRightUp)))
			{
				enemyState = EnemyState.AIR;
			}
			else
			{
				enemyState = EnemyState.GROUND;
			}
			
			// Each side is checked on its own, so gaps on both sides clear both directions and
			// jump.
			if (!RaycastHit(AIProbeType.FootRightNear))
			{
				// Seems like there is no ground to move onto
				// Decide to Jump
				KEYRIGHT = false;
				enemyState = EnemyState.AIR;
				KEYUP = true;
			}
			if (!RaycastHit(AIProbeType.FootLeftNear))
			{
				// Seems like there is no ground to move onto
				// Decide to Jump
				KEYLEFT = false;
				enemyState = EnemyState.AIR;
				KEYUP = true;
			}
		}
		else
		{
			enemyState = EnemyState.AIR;
		}

		// Pressing down overrides every earlier choice, even while airborne.
		if (KEYDOWN)
		{
			enemyState = EnemyState.GROUND;
		}
		return enemyState;
	}

	/// <summary>
	/// Defers to the base timer with no changes.
	/// </summary>
	public override bool UpdateTimer()
    {
        return base.UpdateTimer();
    }
	#endregion

	#region Raycast
	/// <summary>
	/// Origin, direction and length come from raycastConfigArray[(int)type], so the array needs an
	/// entry at every probe index used; hits count only on geometryLayerMask.
	/// </summary>
	private bool RaycastHit(AIProbeType type)
	{
		Vector3 pos = Vector3.zero;
		switch (type)
		{
			case AIProbeType.HeadUp:
			case AIProbeType.HeadLeft:
			case AIProbeType.HeadRight:
			case AIProbeType.HeadLeftUp:
			case AIProbeType.HeadRightUp:
				pos = probeHeadTransform.position + raycastConfigArray[(int)type].offset;
				break;
			case AIProbeType.FootDown:
			case AIProbeType.FootLeft:
			case AIProbeType.FootRight:
			case AIProbeType.FootLeftNear:
			case AIProbeType.FootRightNear:
				pos = probeFootTransform.position + raycastConfigArray[(int)type].offset;
				break;
		}
		Vector3 dir = GetDirection(raycastConfigArray[(int)type].direction);
		float distance = raycastConfigArray[(int)type].length;
		RaycastHit2D hitInfo = Physics2D.Raycast(pos, dir, distance, geometryLayerMask);
		return hitInfo.collider != null;
	}

	/// <summary>
	/// Fixed 2.5-unit downward cast from the head probe, ignoring raycastConfigArray.
	/// </summary>
	public bool RaycastHitForHead()
	{
		Vector3 dir = GetDirection(Direction.Down);
		RaycastHit2D hitInfo = Physics2D.Raycast(probeHeadTransform.position, dir, 2.5f, geometryLayerMask);
		return hitInfo.collider != null;
	}

	/// <summary>
	/// Maps a Direction to a unit vector; any other value gives a zero vector.
	/// </summary>
	Vector3 GetDirection(Direction direction)
	{
		switch (direction)
		{
			case Direction.Down:
				return new Vector2(0, -1);
			case Direction.Up:
				return new Vector2(0, 1);
			case Direction.Right:
				return new Vector2(1, 0);
			case Direction.Left:
				return new Vector2(-1, 0);
			default:
				return Vector2.zero;
		}
	}
	#endregion
}
