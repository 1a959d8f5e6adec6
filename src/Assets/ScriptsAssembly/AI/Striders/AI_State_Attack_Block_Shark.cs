using FMODUnity;
using UnityEngine;

public class AI_State_Attack_Block_Shark : AI_State_Attack_Block
{
	[SerializeField]
	private bool attackSharkBait;

	[SerializeField]
	private float swimSpeed = 6f;

	[SerializeField]
	private float swimRotationSpeed = 3f;

	[SerializeField]
	private float biteDistance = 2f;

	[SerializeField]
	private AI_State attackDoneState;

	[SerializeField]
	private ParticleSystem biteParticles;

	[SerializeField]
	[EventRef]
	private string eventRef_bite;

	[HideInInspector]
	public Block currentTargetBlock;

	[HideInInspector]
	public bool foundBlockToAttack;

	[HideInInspector]
	public bool isBitingRaft;

	private AI_StateMachine_Shark stateMachineShark;

	private float damageDealt;

	protected override void Awake()
	{
		base.Awake();
		stateMachineShark = stateMachine as AI_StateMachine_Shark;
	}

	public override void EnterState()
	{
		base.EnterState();
		stateMachine.movement.SetMovementType(MovementType.Translate);
		if (Dravelin_Network.IsHost && currentTargetBlock == null)
		{
			Block block = FindBlockToAttack();
			if (block == null)
			{
				stateMachine.ChangeState(attackDoneState);
				return;
			}
			InitiateAttackOnBlock(block);
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		SetBiting(false);
		currentTargetBlock = null;
		foundBlockToAttack = false;
	}

	public override void UpdateState()
	{
		base.UpdateState();
		if (!Dravelin_Network.IsHost)
		{
			return;
		}
		if (currentTargetBlock == null)
		{
			stateMachine.ChangeState(attackDoneState);
			return;
		}
		Vector3 blockPosition = currentTargetBlock.transform.position;
		blockPosition.y = stateMachine.transform.position.y;
		if (!isBitingRaft)
		{
			stateMachine.movement.MoveLook_Translate(stateMachine.transform, blockPosition, swimSpeed, swimRotationSpeed);
			if (Vector3.Distance(stateMachine.transform.position, blockPosition) <= biteDistance)
			{
				SetBiting(true);
			}
			return;
		}
		stateMachine.movement.LookDirection(stateMachine.transform, blockPosition - stateMachine.transform.position, swimRotationSpeed);
		attackProgress += Time.deltaTime * attackRate;
		if (attackProgress >= 1f)
		{
			attackProgress = 0f;
			BiteBlock();
		}
	}

	public void InitiateAttackOnBlock(Block block)
	{
		currentTargetBlock = block;
		foundBlockToAttack = true;
		attackProgress = 0f;
		damageDealt = block.MaxHealth - block.Health;
		if (isBitingRaft)
		{
			SetBiting(true);
		}
	}

	public void DoBiteSoundAndParticles()
	{
		RuntimeManager.PlayOneShotSafe(eventRef_bite, stateMachine.transform.position);
		if (biteParticles != null)
		{
			biteParticles.Play();
		}
	}

	public override RGD_AI_State SaveState()
	{
		return new RGD_Shark_State_BiteRaft(this);
	}

	protected override Block FindBlockToAttack()
	{
		if (!attackSharkBait)
		{
			return base.FindBlockToAttack();
		}
		return stateMachineShark.GetClosestSharkBait();
	}

	private void BiteBlock()
	{
		DoBiteSoundAndParticles();
		damageDealt += attackBlockDamage;
		if (damageDealt >= currentTargetBlock.MaxHealth)
		{
			BlockCreator.RemoveBlockNetwork(currentTargetBlock, null);
			currentTargetBlock = null;
			return;
		}
		currentTargetBlock.SetHealth((int)(currentTargetBlock.MaxHealth - damageDealt));
		BlockCreator.UpdateHealthNetwork(currentTargetBlock);
	}

	private void SetBiting(bool biting)
	{
		isBitingRaft = biting;
		stateMachineShark.animController.SetBool("BitingRaft", biting);
		if (Dravelin_Network.IsHost)
		{
			stateMachine.transform.SetParent(biting ? stateMachineShark.lockedPivot : null);
		}
	}
}
