using FMODUnity;
using Steamworks;
using UnityEngine;

public class InteractableButton_Networked : InteractableButton
{
	public int buttonIndex;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	[EventRef]
	private string eventRef_success = string.Empty;

	[SerializeField]
	[EventRef]
	private string eventRef_fail = string.Empty;

	private MonoBehaviour_ID_Network networkOwner;

	protected override void Press()
	{
		Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
		if (networkOwner == null)
		{
			foreach (MonoBehaviour_ID_Network behaviour in GetComponentsInParent<MonoBehaviour_ID_Network>(true))
			{
				if (!(behaviour is Block))
				{
					networkOwner = behaviour;
					break;
				}
			}
		}
		Message_InteractableButtonPress message = new Message_InteractableButtonPress(Messages.InteractableButtonPress, network.NetworkIDManager, networkOwner.ObjectIndex, network.LocalSteamID, buttonIndex);
		if (Dravelin_Network.IsHost)
		{
			if (networkOwner.Deserialize(message, network.LocalSteamID))
			{
				network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public void PlayButtonFeedback(bool success)
	{
		if (animator != null)
		{
			animator.SetTrigger(success ? "Press" : "Fail");
		}
		RuntimeManager.PlayOneShotSafe(success ? eventRef_success : eventRef_fail, base.transform.position);
	}
}
