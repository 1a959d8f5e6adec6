/*
 * A networked pipe that passes client and host rotation messages to its rotation component and
 * every other message to the base handler.
 */
using Steamworks;

public class Challenge_Pipe : MonoBehaviour_ID_Network
{
	public RotationComponent rotationComponent;

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Challenge_Pipe_Rotation_Client:
		case Messages.Challenge_Pipe_Rotation_Host:
			return rotationComponent.Deserialize(msg, remoteID);
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
