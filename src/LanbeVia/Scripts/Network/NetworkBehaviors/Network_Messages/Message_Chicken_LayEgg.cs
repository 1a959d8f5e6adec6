/*
 * Sends one laid egg's raft-local position and object index, wrapping the position in a
 * SerializableVector3 so the message can be serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class Message_Chicken_LayEgg : Message_NetworkBehaviour_ID
{
	public SerializableVector3 localRaftPosition;

	public uint eggObjectIndex;

	public Message_Chicken_LayEgg(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Vector3 localRaftPosition, uint eggObjectIndex)
		: base(type, behaviour, networkID_ObjectIndex)
	{
		this.localRaftPosition = new SerializableVector3(localRaftPosition);
		this.eggObjectIndex = eggObjectIndex;
	}
}
