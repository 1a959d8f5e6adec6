/*
 * Adds boar save data and impale handling to the animal sync. Restoring applies the boar record's
 * own state. Impale or depale messages attach or release a player only when that changes the carry
 * state, and return true in those cases.
 */
using Steamworks;

public class AI_NetworkBehaviour_Boar : AI_NetworkBehaviour_Animal
{
	public AI_StateMachine_Boar boarSM;

	public override RGD_AI_NetworkBehaviour Create_SaveData()
	{
		return new RGD_Boar(this);
	}

	public override void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
	{
		base.OnRestoreFinished(rgdNetworkBehaviour);
		if (rgdNetworkBehaviour is RGD_Boar rGD_Boar)
		{
			rGD_Boar.RestoreBoar(this);
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Boar_Impale_Player:
		{
			Message_NetworkBehaviour_ID_SteamID message_NetworkBehaviour_ID_SteamID = msg as Message_NetworkBehaviour_ID_SteamID;
			if (!boarSM.attachPlayer.HasPlayerAttached)
			{
				// The player is looked up by the Steam ID carried in the message.
				boarSM.attachPlayer.StartCarryingPlayer(Network.GetPlayerFromID(message_NetworkBehaviour_ID_SteamID.SteamID));
				return true;
			}
			return false;
		}
		case Messages.Boar_Depale_Player:
			if (boarSM.attachPlayer.HasPlayerAttached)
			{
				boarSM.attachPlayer.StopCarryingPlayer(true);
				return true;
			}
			return false;
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
