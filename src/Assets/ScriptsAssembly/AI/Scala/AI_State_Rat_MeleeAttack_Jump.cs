/// <summary>
/// Jumping melee attack whose damage is scaled by the game mode's rat multiplier.
/// </summary>
public class AI_State_Rat_MeleeAttack_Jump : AI_State_MeleeAttack_Jump
{
	protected override float GetAttackDamage()
	{
		return base.GetAttackDamage() * GameModeValueManager.GetCurrentGameModeValue().ratVariables.damageMultiplier;
	}
}
