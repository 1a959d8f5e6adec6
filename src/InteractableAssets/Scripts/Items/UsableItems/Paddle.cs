using FMODUnity;
using Steamworks;
using UnityEngine;

public class Paddle : UsableTool
{
	[SerializeField]
	private float paddleRange = 3f;

	[SerializeField]
	private float paddleForce = 5f;

	[SerializeField]
	[EventRef]
	private string eventRef_paddle = string.Empty;

	protected override void OnToolUse()
	{
		if (!playerNetwork.PersonController.HasRaftAsParent || !Helper.HitAtCursor(out RaycastHit hit, paddleRange, LayerMasks.MASK_Water))
		{
			return;
		}

		playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger);
		Vector3 direction = -playerNetwork.CameraTransform.forward.XZOnly().normalized;
		PaddlePaddle(hit.point, direction, paddleForce);

		Message_Paddle message = new Message_Paddle(Messages.Paddle, playerNetwork, hit.point, direction, paddleForce);
		if (Dravelin_Network.IsHost)
		{
			playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public void PaddlePaddle(Vector3 position, Vector3 direction, float force)
	{
		RuntimeManager.PlayOneShotSafe(eventRef_paddle, position);
		if (Dravelin_Network.IsHost)
		{
			ComponentManager<Raft>.Value.AddForce(direction, force, ForceMode.Impulse);
		}
	}
}
