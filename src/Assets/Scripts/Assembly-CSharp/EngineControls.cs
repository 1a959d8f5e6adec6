/*
 * Control panel block with two networked buttons. One reverses the direction of every motor the
 * raft velocity manager lists; the other toggles each motor's engine. OnBlockPlaced wires the
 * buttons, wraps them in a forwarder and registers the network ID, so it must run before
 * button-press messages arrive.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class EngineControls : MonoBehaviour_ID_Network
{
	public InteractableButton_Networked button_reversal;

	public InteractableButton_Networked button_invertPower;

	private InteractableButton_Network_Forwarder buttonForwarder;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this, typeof(EngineControls));
	}

	public void OnBlockPlaced()
	{
		button_reversal.OnButtonPressed += ReverseDirection;
		button_invertPower.OnButtonPressed += InvertPower;
		// The forwarder receives incoming button-press messages and passes them on to these two
		// buttons.
		buttonForwarder = new InteractableButton_Network_Forwarder(new InteractableButton_Networked[2] { button_reversal, button_invertPower });
		NetworkIDManager.AddNetworkID(this, typeof(EngineControls));
	}

	public void ReverseDirection()
	{
		List<MotorWheel> motors = RaftVelocityManager.Motors;
		if (motors == null)
		{
			// Without a motors list there is nothing to change, so the press does nothing.
			return;
		}
		foreach (MotorWheel item in motors)
		{
			item.OnButtonPressed_ChangeDirection();
		}
	}

	public void InvertPower()
	{
		List<MotorWheel> motors = RaftVelocityManager.Motors;
		if (motors == null)
		{
			return;
		}
		foreach (MotorWheel item in motors)
		{
			item.OnButtonPressed_ToggleEngine();
		}
	}

	public override RGD Serialize_Save()
	{
		return new RGD_Block(RGDType.Block_EngineControls, GetComponent<Block>());
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		if (msg.Type == Messages.InteractableButtonPress)
		{
			Message_InteractableButtonPress msg2 = msg as Message_InteractableButtonPress;
			buttonForwarder.HandleMessage(msg2);
			return true;
		}
		return base.Deserialize(msg, remoteID);
	}
}
