/// <summary>
/// Melee attack whose damage is scaled by the game mode's rat multiplier.
/// </summary>
public class AI_State_Rat_MeleeAttack : AI_State_MeleeAttack
{
	protected override float GetAttackDamage()
	{
		return base.GetAttackDamage() * GameModeValueManager.GetCurrentGameModeValue().ratVariables.damageMultiplier;
	}
}
