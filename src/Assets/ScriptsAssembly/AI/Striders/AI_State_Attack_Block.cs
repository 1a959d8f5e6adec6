/*
 * Base for states that pick a placed block to bite, taking candidates from GetAttackableBlocks,
 * which defaults to all placed blocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_State_Attack_Block : AI_State
{
	[SerializeField]
	protected int attackBlockDamage = 5;

	protected bool bitingBlock;

	protected Animator animator;

	protected float attackRate = 0.4f;

	protected float attackProgress;

	protected virtual Block FindBlockToAttack()
	{
		float num = float.MaxValue;
		Block block = null;
		List<Block> attackableBlocks = GetAttackableBlocks();
		for (int i = 0; i < attackableBlocks.Count; i++)
		{
			Block block2 = attackableBlocks[i];
			if (block2 == null)
			{
				continue;
			}
			// Only blocks whose item index is one of these values count. Any such block within 5
			// units horizontally ends the search with null; otherwise the nearest one wins.
			switch (block2.buildableItem.UniqueIndex)
			{
			case 2:
			case 8:
			case 189:
			case 382:
			case 383:
			case 387:
			{
				Vector3 position = block2.transform.position;
				position.y = base.transform.position.y;
				float num2 = Vector3.Distance(position, base.transform.position);
				if (num2 < 5f)
				{
					return null;
				}
				if (num2 < num || block == null)
				{
					num = num2;
					block = block2;
				}
				break;
			}
			}
		}
		// A reinforced nearest block also yields null, and farther blocks are not tried.
		if (block != null && block.Reinforced)
		{
			return null;
		}
		return block;
	}

	protected virtual List<Block> GetAttackableBlocks()
	{
		return BlockCreator.GetPlacedBlocks();
	}
}
