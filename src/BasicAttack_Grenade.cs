/*
 * Keeps a grenade count for the attacks on this character and makes each attack wait for a
 * grenade. Start fills the count from grenadeStartCount, and it is refilled on every death of the
 * parent CharacterManager. WantsAttack asks whether any attack can fire now, CheckAmmo gates on
 * the count, and ConsumeAmmo spends a grenade.
 */
using UnityEngine;

using PlatformerPro;

public class BasicAttack_Grenade : BasicAttacks
{
    public int grenadeCount;
    public int grenadeStartCount = 3;

	// Use this for initialization
	void Start()
    {
        grenadeCount = grenadeStartCount;
        // Each death refills the count, so grenades used in one life do not carry over to the
        // next.
        GetComponentInParent<CharacterManager>().CharacterDeadEvent += delegate ()
        {
            grenadeCount = grenadeStartCount;
        };
    }

    public override bool WantsAttack()
    {
        if (!enabled)
            return false;

        // cooldown
        if (currentAttackTimer > 0f)
            return false;

        // Returns true at the first attack that is off cooldown and passes the location, input,
        // ammo and condition checks. An attack counts as off cooldown when there are no cooldown
        // timers at all.
        for (int i = 0; i < attacks.Count; i++)
        {
            // cooldown
            if (cooldownTimers == null || cooldownTimers.Length == 0 || cooldownTimers[i] <= 0f)
            {
                if (CheckLocation(attacks[i]) == true
                    && CheckInput(attacks[i]) == true
                    && CheckAmmo(attacks[i]) == true
                    && CheckConditions() == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    protected override bool CheckAmmo(BasicAttackData attackData)
    {
        // The attack data is ignored, so every attack draws on the one shared count.
        if (grenadeCount > 0)
        {
            return true;
        }
        return false;
    }

    protected override void ConsumeAmmo(BasicAttackData attackData)
    {
        grenadeCount--;
        // Only the player's own grenades count (Bomberman), as its shots count in GunManager.
        CharacterManager characterManager = GetComponentInParent<CharacterManager>();
        if (characterManager.CharacterType == CharacterType.Player && characterManager.TeamListIndex == 0)
        {
            DataCenter.Instance.GameStatistic.Bombs++;
        }
    }
}
