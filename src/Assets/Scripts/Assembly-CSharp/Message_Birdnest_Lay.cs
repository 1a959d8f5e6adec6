/*
 * A network message that carries how many items a nest behaviour lays, along with the message type
 * and the behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class Message_Birdnest_Lay : Message_NetworkBehaviour
{
	public int numberOfItems;

	public Message_Birdnest_Lay(Messages type, MonoBehaviour_Network behaviour, int numberOfItems)
		: base(type, behaviour)
	{
		this.numberOfItems = numberOfItems;
	}
}
