using System;
using Steamworks;
using UnityEngine;

public class SteeringWheel : MonoBehaviour_Network, IRaycastable
{
	public float targetLocalEulerZ;

	[SerializeField]
	private Transform wheelTransform;

	[SerializeField]
	private Rudder[] rudders;

	[SerializeField]
	private float maxRotation = 180f;

	[SerializeField]
	private float rotationSpeed = 90f;

	[SerializeField]
	private float maxRudderAngle = 30f;

	private bool hasBeenPlaced;

	private Dravelin_Network network;

	private CanvasHelper canvas;

	public float SteeringRotation
	{
		get
		{
			return targetLocalEulerZ / maxRotation;
		}
	}

	public void OnBlockPlaced()
	{
		hasBeenPlaced = true;
		network = ComponentManager<Dravelin_Network>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
		RaftVelocityManager.steeringWheels.Add(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		RaftVelocityManager.steeringWheels.Remove(this);
	}

	private void Update()
	{
		if (wheelTransform != null)
		{
			Vector3 localEulerAngles = wheelTransform.localEulerAngles;
			localEulerAngles.z = Mathf.LerpAngle(localEulerAngles.z, targetLocalEulerZ, Time.deltaTime * 10f);
			wheelTransform.localEulerAngles = localEulerAngles;
		}
		if (rudders != null)
		{
			foreach (Rudder rudder in rudders)
			{
				rudder.SetRotation(-SteeringRotation * maxRudderAngle);
			}
		}
	}

	public void OnIsRayed()
	{
		if (!hasBeenPlaced || CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
		{
			return;
		}
		canvas.displayTextManager.ShowText(Helper.GetTerm("Game/SteerLeft", false), MyInput.Keybinds["LMB"].MainKey, 0, 0, true);
		canvas.displayTextManager.ShowText(Helper.GetTerm("Game/SteerRight", false), MyInput.Keybinds["RMB"].MainKey, 1, 0, false);
		float direction = (MyInput.GetButton("LMB") ? 1f : 0f) - (MyInput.GetButton("RMB") ? 1f : 0f);
		if (direction != 0f)
		{
			Rotate(Mathf.Clamp(targetLocalEulerZ + direction * rotationSpeed * Time.deltaTime, -maxRotation, maxRotation));
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if (canvas != null)
		{
			canvas.displayTextManager.HideDisplayTexts();
		}
	}

	private void Rotate(float rotation)
	{
		Message_SteeringWheel_Rotate message = new Message_SteeringWheel_Rotate(Messages.SteeringWheel_Rotate, this, rotation);
		if (Dravelin_Network.IsHost)
		{
			targetLocalEulerZ = rotation;
			network.RPC(message, Target.Other, EP2PSend.k_EP2PSendUnreliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendUnreliable, NetworkChannel.Channel_Game);
		}
	}

	public override RGD Serialize_Save()
	{
		return new RGD_SteeringWheel(RGDType.Block, this);
	}

	public override void Serialize_Create()
	{
		AddMessage(new Message_SteeringWheel_Rotate(Messages.SteeringWheel_Rotate, this, targetLocalEulerZ));
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		if (msg.Type == Messages.SteeringWheel_Rotate)
		{
			targetLocalEulerZ = Mathf.Clamp((msg as Message_SteeringWheel_Rotate).rotation, -maxRotation, maxRotation);
			return true;
		}
		return base.Deserialize(msg, remoteID);
	}
}

[Serializable]
public class Message_SteeringWheel_Rotate : Message_NetworkBehaviour
{
	public float rotation;

	public Message_SteeringWheel_Rotate(Messages type, MonoBehaviour_Network behaviour, float rotation) : base(type, behaviour)
	{
		this.rotation = rotation;
	}
}
