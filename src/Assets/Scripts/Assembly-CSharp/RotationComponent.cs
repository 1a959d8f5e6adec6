using Steamworks;
using UnityEngine;

public class RotationComponent : MonoBehaviour, IRaycastable
{
	public Transform rotationTransform;

	[SerializeField]
	private Vector3 rotationAxis = Vector3.up;

	[SerializeField]
	private float rotationStep = 45f;

	[SerializeField]
	private Messages clientMessage = Messages.ThreeAxis_RotateChange;

	[SerializeField]
	private Messages hostMessage = Messages.ThreeAxis_RotateChange;

	private MonoBehaviour_ID_Network owner;

	private Dravelin_Network network;

	private CanvasHelper canvas;

	private void Start()
	{
		owner = GetComponentInParent<MonoBehaviour_ID_Network>();
		network = ComponentManager<Dravelin_Network>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
	}

	public void OnIsRayed()
	{
		if (CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
		{
			return;
		}
		canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Rotate", false), MyInput.Keybinds["Rotate"].MainKey, 0, 0, true);
		if (MyInput.GetButtonDown("Rotate"))
		{
			Vector3 eulerAngles = (Quaternion.AngleAxis(rotationStep, rotationAxis) * rotationTransform.localRotation).eulerAngles;
			if (Dravelin_Network.IsHost)
			{
				rotationTransform.localEulerAngles = eulerAngles;
				network.RPC(new Message_NetworkBehaviour_ID_Vector3(hostMessage, network.NetworkIDManager, owner.ObjectIndex, eulerAngles), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
			else
			{
				network.SendP2P(network.HostID, new Message_NetworkBehaviour_ID_Vector3(clientMessage, network.NetworkIDManager, owner.ObjectIndex, eulerAngles), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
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

	public bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		Message_NetworkBehaviour_ID_Vector3 message = msg as Message_NetworkBehaviour_ID_Vector3;
		if (message == null)
		{
			return false;
		}
		if (msg.Type == Messages.ThreeAxis_TranslateChange)
		{
			rotationTransform.localPosition = message.Vector.Value;
		}
		else
		{
			rotationTransform.localEulerAngles = message.Vector.Value;
		}
		return Dravelin_Network.IsHost;
	}
}
