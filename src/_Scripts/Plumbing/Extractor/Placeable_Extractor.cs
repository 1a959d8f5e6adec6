/*
 * Networked extractor block that turns processing-tank contents into output in fixed steps, with
 * the host driving the timing. On the host, Update counts time, and every processCooldown seconds
 * it checks CanProcessTanks. When that check passes, the host runs ProcessTanks and tells the
 * other peers to run it too. Clients ask the host to harvest, and harvesting empties the output
 * tank and gives the item to the harvesting player. Subclasses add a tank and extra conditions
 * through the virtual hooks.
 */
using Steamworks;
using UnityEngine;

public class Placeable_Extractor : MonoBehaviour_ID_Network
{
	[SerializeField]
	protected int processingTankDrainAtMerge = 10;

	[SerializeField]
	protected float processCooldown = 1f;

	/// <summary>
	/// Slots 0 and 1 hold the processing and output tanks, set in OnBlockPlaced. Slot 2 is left for
	/// a subclass tank, and Deserialize walks every slot looking for a tank ID.
	/// </summary>
	protected Tank[] allTanks = new Tank[3];

	public Tank processingTank;

	public Tank outputTank;

	public BlockButton outputButton;

	public Item_Base itemTypeOnHarvest;

	[SerializeField]
	protected FMODUnity.StudioEventEmitter emitter_processTank;

	[SerializeField]
	protected Collider outputCollider;

	[SerializeField]
	protected Renderer outputRenderer;

	[SerializeField]
	protected FillContainerComponent fillContainer_processedResourceTank;

	[SerializeField]
	protected FillContainerComponent fillContainer_processing;

	protected float processProgress;

	/// <summary>
	/// Set once in OnBlockPlaced. Update does nothing until then, and later placement calls are
	/// ignored.
	/// </summary>
	protected bool hasBeenPlaced;

	protected Dravelin_Network network;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		outputTank.OnTankAmountChange -= OutputChangedCall;
		processingTank.OnTankAmountChange -= ProcessingTankChangedCall;
		outputButton.OnButtonPressed -= ButtonHarvestOutput;
		NetworkIDManager.RemoveNetworkID(this);
	}

	protected virtual void Update()
	{
		if (!hasBeenPlaced)
		{
			return;
		}
		bool flag = CanProcessTanks();
		// Only the host times processing, while clients step their tanks when the
		// ExtractorProcessTanks message arrives. With processCooldown 1 the host checks about once
		// a second. The timer resets even when the check fails.
		if (Dravelin_Network.IsHost)
		{
			processProgress += Time.deltaTime;
			if (processProgress >= processCooldown)
			{
				processProgress = 0f;
				if (flag)
				{
					SendProcessExtractorMessageNetworked();
				}
			}
		}
	}

	private void SendProcessExtractorMessageNetworked()
	{
		if (Dravelin_Network.IsHost)
		{
			// The host applies the step locally first, then sends it reliably to the other peers.
			ProcessTanks();
			Message_NetworkBehaviour_ID_SteamID message = new Message_NetworkBehaviour_ID_SteamID(Messages.ExtractorProcessTanks, network.NetworkIDManager, ObjectIndex, network.LocalSteamID);
			network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public override RGD Serialize_Save()
	{
		return null;
	}

	public virtual RGD_Extractor GetSave()
	{
		return null;
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Tank:
		case Messages.Tank_SetValue:
		{
			Message_Tank message_Tank = msg as Message_Tank;
			Tank[] array = allTanks;
			foreach (Tank tank in array)
			{
				// A tank message finds its tank by tankID. A Tank modify message returns that
				// tank's result. A set-value message breaks out of the switch and ends at
				// base.Deserialize.
				if (tank.tankID == message_Tank.tankID)
				{
					if (msg.Type == Messages.Tank)
					{
						return tank.OnTankModifyMessage(message_Tank);
					}
					if (msg.Type == Messages.Tank_SetValue)
					{
						tank.OnTankSetValueMessage(message_Tank);
					}
				}
			}
			break;
		}
		case Messages.ExtractorProcessTanks:
			if (Dravelin_Network.IsHost)
			{
				Debug.Log("shouldnt be able to get this as host");
				return false;
			}
			ProcessTanks();
			return false;
		case Messages.ExtractorHarvestOutput:
		{
			Message_NetworkBehaviour_ID_SteamID message_NetworkBehaviour_ID_SteamID = msg as Message_NetworkBehaviour_ID_SteamID;
			// On the host, a harvest request goes through only while the output counts as
			// harvestable, and then returns true. A client harvests without that check and returns
			// false.
			if (Dravelin_Network.IsHost)
			{
				if (CanHarvestOutputtedFuel())
				{
					HarvestOutput(network.GetPlayerFromID(message_NetworkBehaviour_ID_SteamID.SteamID));
					return true;
				}
				return false;
			}
			HarvestOutput(network.GetPlayerFromID(message_NetworkBehaviour_ID_SteamID.SteamID));
			return false;
		}
		}
		return base.Deserialize(msg, remoteID);
	}

	public void RestoreExtractor(RGD_Extractor rgdExtractor)
	{
		rgdExtractor.RestoreExtractor(this);
	}

	private void ButtonHarvestOutput()
	{
		if (Dravelin_Network.IsHost)
		{
			HarvestOutput(network.GetLocalPlayer());
			return;
		}
		Message_NetworkBehaviour_ID_SteamID message = new Message_NetworkBehaviour_ID_SteamID(Messages.ExtractorHarvestOutput, network.NetworkIDManager, ObjectIndex, network.LocalSteamID);
		network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
	}

	private void ProcessingTankChangedCall()
	{
		fillContainer_processing.SetNormalizedValue(processingTank.NormalizedTankAmount, instant: false);
	}

	protected virtual void OutputChangedCall()
	{
		// The output collider and renderer are shown only while the output tank counts as
		// harvestable.
		if (outputTank.IsConsideredHarvestable())
		{
			SetOutPutEnabled(value: true);
		}
		else
		{
			SetOutPutEnabled(value: false);
		}
		fillContainer_processedResourceTank.SetNormalizedValue(outputTank.NormalizedTankAmount, instant: false);
	}

	protected virtual void OnBlockPlaced()
	{
		// Setup runs only once. It fetches the network, fills the first two tank slots, registers
		// the network ID, subscribes to tank and button events and hides the output.
		if (!hasBeenPlaced)
		{
			network = ComponentManager<Dravelin_Network>.Value;
			allTanks[0] = processingTank;
			allTanks[1] = outputTank;
			NetworkIDManager.AddNetworkID(this, typeof(Placeable_Extractor));
			hasBeenPlaced = true;
			outputTank.OnTankAmountChange += OutputChangedCall;
			processingTank.OnTankAmountChange += ProcessingTankChangedCall;
			outputButton.OnButtonPressed += ButtonHarvestOutput;
			SetOutPutEnabled(value: false);
		}
	}

	protected virtual bool CanProcessTanks()
	{
		return processingTank.CurrentTankAmount >= processingTankDrainAtMerge;
	}

	protected virtual void ProcessTanks()
	{
		// Each step drains processingTankDrainAtMerge and adds 1 to the output. With a drain of
		// 10, 25 units allow two steps, leaving 5.
		processingTank.ModifyTank(null, -processingTankDrainAtMerge);
		outputTank.ModifyTank(null, 1f);
	}

	protected virtual void HandleSounds(bool isActive)
	{
		if (isActive)
		{
			emitter_processTank.PlaySafe();
		}
		else
		{
			emitter_processTank.StopSafe();
		}
	}

	protected virtual int HarvestAmount()
	{
		return 1;
	}

	protected bool CanHarvestOutputtedFuel()
	{
		return outputTank.IsConsideredHarvestable();
	}

	private void HarvestOutput(Network_Player player)
	{
		// The grab animation plays for any known player. The item goes only into the inventory of
		// a player who is local on this machine.
		if (player != null)
		{
			player.Animator.SetAnimation(PlayerAnimation.Trigger_GrabItem, false);
		}
		if (player != null && player.IsLocalPlayer)
		{
			player.Inventory.AddItem(itemTypeOnHarvest.UniqueName, HarvestAmount());
		}
		// The output tank is emptied by its full current amount through the RPC call, and its
		// gauge drops to zero at once.
		outputTank.ModifyTankRPC(-outputTank.CurrentTankAmount, player);
		fillContainer_processedResourceTank.SetNormalizedValue(0f, instant: true);
	}

	private void SetOutPutEnabled(bool value)
	{
		outputCollider.enabled = value;
		// The renderer may be left unassigned; the collider is toggled without a check.
		if (outputRenderer != null)
		{
			outputRenderer.enabled = value;
		}
	}
}
