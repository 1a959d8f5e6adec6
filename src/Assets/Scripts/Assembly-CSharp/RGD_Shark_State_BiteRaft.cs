/*
 * Saves the target block index and biting flag of an attack-block shark AI state, on top of the
 * base AI state data. On Restore it reapplies both and restarts the attack when a target block is
 * available. After the base restore, Restore does nothing further for states that are not
 * AI_State_Attack_Block_Shark.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Shark_State_BiteRaft : RGD_AI_State
{
	public uint targetBlockIndex;

	public bool isBitingRaft;

	public RGD_Shark_State_BiteRaft(AI_State_Attack_Block_Shark state) : base(state)
	{
		// Without a current target, the index keeps its default of 0.
		if (state.currentTargetBlock != null)
		{
			this.targetBlockIndex = state.currentTargetBlock.ObjectIndex;
		}
		this.isBitingRaft = state.isBitingRaft;
	}

	public override void Restore(AI_State state)
	{
		base.Restore(state);
		AI_State_Attack_Block_Shark ai_State_Attack_Block_Shark = state as AI_State_Attack_Block_Shark;
		if (ai_State_Attack_Block_Shark != null)
		{
			ai_State_Attack_Block_Shark.isBitingRaft = this.isBitingRaft;
			// The block lookup happens only while biting; otherwise currentTargetBlock keeps
			// whatever the state already held.
			if (ai_State_Attack_Block_Shark.isBitingRaft && this.targetBlockIndex >= 0U)
			{
				ai_State_Attack_Block_Shark.currentTargetBlock = BlockCreator.GetBlockByObjectIndex(this.targetBlockIndex);
			}
			// Whenever a target ends up set, whether it was looked up here or was already present,
			// the state is flagged as having found a block and InitiateAttackOnBlock is called
			// with that block.
			if (ai_State_Attack_Block_Shark.currentTargetBlock != null)
			{
				ai_State_Attack_Block_Shark.foundBlockToAttack = true;
				ai_State_Attack_Block_Shark.InitiateAttackOnBlock(ai_State_Attack_Block_Shark.currentTargetBlock);
			}
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("TargetBlock", this.targetBlockIndex);
		info.AddValue("IsBitingRaft", this.isBitingRaft);
	}

	public RGD_Shark_State_BiteRaft(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name != null)
			{
				if (!(name == "TargetBlock"))
				{
					if (name == "IsBitingRaft")
					{
						this.isBitingRaft = Helper.ObjToValue<bool>(entry.Value);
					}
				}
				else
				{
					this.targetBlockIndex = Helper.ObjToValue<uint>(entry.Value);
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.targetBlockIndex = 0U;
		this.isBitingRaft = false;
	}
}
