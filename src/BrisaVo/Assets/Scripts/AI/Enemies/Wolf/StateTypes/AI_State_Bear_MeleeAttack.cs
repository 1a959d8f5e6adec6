/*
 * Scales the base melee damage by the current game mode's bear damage multiplier.
 */
using UnityEngine;

public class AI_State_Bear_MeleeAttack : AI_State_MeleeAttack
{
    protected override float GetAttackDamage()
    {
        return base.GetAttackDamage() * GameModeValueManager.GetCurrentGameModeValue().bearVariables.damageMultiplier;
    }
}
