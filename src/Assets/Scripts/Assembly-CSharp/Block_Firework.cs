/*
 * Lets the local player light a placed firework block by pressing Interact while looking at it.
 * The host lights the fuse itself and, only if that succeeded, tells the other players by RPC; a
 * client only sends the request to the host. Lighting turns off the colliders, plays the fuse
 * effects and schedules Launch after fuseTime. The host then fires the networked firework in the
 * block's color and removes the block five seconds later. The static display text manager stays
 * null, and interaction does nothing, until some firework has run OnBlockPlaced.
 */
using FMODUnity;
using Steamworks;
using UnityEngine;

public class Block_Firework : Block, IRaycastable, IBlockPlaced
{
	/// <summary>
	/// Static, so every firework shares it once any one of them has been placed.
	/// </summary>
	private static DisplayTextManager displayTextManager;

	private static Network_Player localPlayer;

	[SerializeField]
	private GameObject fireworkModel;

	[SerializeField]
	private ParticleSystem fuseParticle;

	public RotationComponent rotationComponent;

	[SerializeField]
	private StudioEventEmitter emitter_fuse;

	[SerializeField]
	private float fuseTime = 2f;

	private bool hasBeenUsed;

	private Dravelin_Network network;

	void IRaycastable.OnIsRayed()
	{
		if (hasBeenUsed || displayTextManager == null)
		{
			return;
		}
		displayTextManager.ShowText(Helper.GetTerm("Game/LaunchFirework", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, false);
		if (MyInput.GetButtonDown("Interact"))
		{
			Message_NetworkBehaviour_ID message_NetworkBehaviour_ID = new Message_NetworkBehaviour_ID(Messages.FireworkBlock_LightFuse, network.NetworkIDManager, base.ObjectIndex);
			// The host broadcasts only when LightFuse lit this fuse, so a repeated press sends
			// nothing.
			if (Dravelin_Network.IsHost)
			{
				if (LightFuse())
				{
					network.RPC(message_NetworkBehaviour_ID, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
			}
			else
			{
				network.SendP2P(network.HostID, message_NetworkBehaviour_ID, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
			displayTextManager.HideDisplayTexts();
		}
	}

	void IRaycastable.OnRayEnter()
	{
	}

	void IRaycastable.OnRayExit()
	{
		if (displayTextManager != null)
		{
			displayTextManager.HideDisplayTexts();
		}
	}

	void IBlockPlaced.OnBlockPlaced()
	{
		displayTextManager = ComponentManager<CanvasHelper>.Value.displayTextManager;
		network = ComponentManager<Dravelin_Network>.Value;
	}

	public bool LightFuse()
	{
		// Only the host rejects a used or already-pending fuse; on other machines the check is
		// skipped and every call lights the fuse locally.
		if (Dravelin_Network.IsHost && (hasBeenUsed || IsInvoking("Launch")))
		{
			return false;
		}
		hasBeenUsed = true;
		SetOnOffColliderState(false);
		fuseParticle.Play();
		emitter_fuse.PlaySafe();
		Invoke("Launch", fuseTime);
		return true;
	}

	public override void SetInstanceColorAndPattern(SO_ColorValue primary, SO_ColorValue secondary, int paintSide, uint patternIndex)
	{
		// Painting always uses the primary color on side 3 with pattern 0, ignoring the requested
		// secondary color, side and pattern.
		base.SetInstanceColorAndPattern(primary, primary, 3, 0u);
	}

	public override bool HasColor(SO_ColorValue primary, SO_ColorValue secondary, int side, uint patternIndex)
	{
		// Matching compares only the primary color against the current color.
		return primary.IsSameColor(base.currentColorA);
	}

	private void RemoveBlock()
	{
		BlockCreator.RemoveBlockNetwork(this);
	}

	private void Launch()
	{
		fuseParticle.Stop();
		emitter_fuse.StopSafe();
		fireworkModel.SetActiveSafe(false);
		if (Dravelin_Network.IsHost)
		{
			if (localPlayer == null)
			{
				localPlayer = ComponentManager<Network_Player>.Value;
			}
			// -1 is passed when the block has no color.
			int fireworkColorIndex = ((!(base.currentColorA == null)) ? ((int)base.currentColorA.uniqueColorIndex) : (-1));
			localPlayer.FireworkHand.LaunchFireworkNetworked(fireworkModel.transform.position, fireworkModel.transform.up, false, fireworkColorIndex);
		}
		if (Dravelin_Network.IsHost)
		{
			Invoke("RemoveBlock", 5f);
		}
	}

	public override RGD_Block GetBlockCreationData()
	{
		return new RGD_Block_Firework(RGDType.Block_Firework, this);
	}
}
