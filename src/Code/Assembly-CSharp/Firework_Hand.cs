using Steamworks;
using UnityEngine;

public class Firework_Hand : MonoBehaviour
{
	[SerializeField]
	private Firework fireworkPrefab;

	private Network_Player playerNetwork;

	private void Start()
	{
		playerNetwork = GetComponentInParent<Network_Player>();
	}

	public void LaunchFireworkNetworked(Vector3 position, Vector3 direction, bool launchedFromHand, int fireworkColorIndex)
	{
		if (playerNetwork == null)
		{
			playerNetwork = GetComponentInParent<Network_Player>();
		}
		float lifeTime = (Cheat.FireworkLifeTime > 0f) ? Cheat.FireworkLifeTime : fireworkPrefab.lifeTimeInterval.GetRandomValue();
		Message_Firework_Launch message = new Message_Firework_Launch(Messages.FireworkHand_Launch, playerNetwork, position, direction, SaveAndLoad.GetUniqueObjectIndex(), lifeTime, fireworkColorIndex, launchedFromHand);
		if (Dravelin_Network.IsHost)
		{
			playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			LaunchFirework(message);
		}
		else
		{
			playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public void LaunchFirework(Message_Firework_Launch message)
	{
		if (playerNetwork == null)
		{
			playerNetwork = GetComponentInParent<Network_Player>();
		}
		Firework firework = Instantiate(fireworkPrefab, message.Position, Quaternion.LookRotation(message.Direction));
		firework.ObjectIndex = message.fireworkObjectIndex;
		firework.lifeTime = message.lifeTime;
		firework.SetColor(message.fireworkColorIndex);
		NetworkIDManager.AddNetworkID(firework, typeof(Firework));
		if (message.launchedFromHand && playerNetwork.IsLocalPlayer)
		{
			playerNetwork.Inventory.RemoveSelectedHotSlotItem(1);
		}
	}
}
