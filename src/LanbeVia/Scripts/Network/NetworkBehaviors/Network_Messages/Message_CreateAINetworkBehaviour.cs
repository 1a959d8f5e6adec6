using System;
using UnityEngine;

[Serializable]
public class Message_CreateAINetworkBehaviour : Message_NetworkBehaviour_ID
{
	public SerializableVector3 position;

	public RGD_AI_NetworkBehaviour rgdBehaviour;

	public Message_CreateAINetworkBehaviour(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Vector3 position, AI_NetworkBehaviour aiBehaviour)
		: base(type, behaviour, networkID_ObjectIndex)
	{
		this.position = new SerializableVector3(position);
		rgdBehaviour = (aiBehaviour.Serialize_Save() as RGD_AI_NetworkBehaviour) ?? new RGD_AI_NetworkBehaviour(aiBehaviour);
	}
}
