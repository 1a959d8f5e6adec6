/*
 * Syncs a shark on top of the animal behaviour. The host packs position, rotation, biting and raft
 * parenting into a shark update. Clients use it to set the BitingRaft animator flag, play the bite
 * effect when biting begins, and reparent the shark to or from the raft pivot when that changes.
 * They then ease toward the received pose in local or world space.
 */
using System;
using Steamworks;

public class AI_NetworkBehavior_Shark : AI_NetworkBehaviour_Animal
{
	public AI_StateMachine_Shark stateMachineShark;

	private bool networkIsParentedToRaft;

	private bool networkIsBiting;

	public override void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
	{
		base.OnRestoreFinished(rgdNetworkBehaviour);
		stateMachineShark.RefreshHPShader();
	}

	protected override void UpdateRemoteclient()
	{
		// While parented to the raft, position is lerped in local space, matching how the host
		// sent it.
		LerpMovement(networkPosition, networkIsParentedToRaft);
		LerpRotation(networkEuler);
	}

	protected override void LerpRotation(UnityEngine.Vector3 eulerAngles)
	{
		// Unlike the animal version, this always rotates the root transform rather than the model.
		stateMachineAnimal.transform.rotation = UnityEngine.Quaternion.Lerp(stateMachineAnimal.transform.rotation, UnityEngine.Quaternion.Euler(networkEuler), UnityEngine.Time.deltaTime * rotationLerpSpeed);
	}

	public override void Serialize_Update_Animal()
	{
		AddMessage(new Message_NewShark_Update(Messages.AINetworkBehaviourUpdate, Network.NetworkIDManager, ObjectIndex, stateMachineShark, stateMachineShark.biteRaftState.isBitingRaft || stateMachineShark.biteBaitState.isBitingRaft));
	}

	public override RGD Serialize_Save()
	{
		return new RGD_AI_NetworkBehaviour(this);
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.AINetworkBehaviourUpdate:
		{
			base.Deserialize(msg, remoteID);
			Message_NewShark_Update message_NewShark_Update = msg as Message_NewShark_Update;
			stateMachineShark.animController.SetBool("BitingRaft", message_NewShark_Update.Biting);
			// Comparing with the last received flags means effects and reparenting happen only
			// once for each change, not on every update.
			if (message_NewShark_Update.Biting && !networkIsBiting)
			{
				stateMachineShark.biteRaftState.DoBiteSoundAndParticles();
			}
			if (message_NewShark_Update.IsParentedToRaft && !networkIsParentedToRaft)
			{
				stateMachineShark.transform.SetParent(stateMachineShark.lockedPivot);
			}
			else if (!message_NewShark_Update.IsParentedToRaft && networkIsParentedToRaft)
			{
				stateMachineShark.transform.SetParent(null);
			}
			networkIsBiting = message_NewShark_Update.Biting;
			networkIsParentedToRaft = message_NewShark_Update.IsParentedToRaft;
			return false;
		}
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
