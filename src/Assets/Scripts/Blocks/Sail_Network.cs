/*
 * Defines the sail's network messages. One carries the whole sail state as RGD_Sail for creation;
 * the other carries a single float that the host reads as a client's mouse delta and clients read
 * as an absolute local Y angle.
 */
using System;
using UnityEngine;

[Serializable]
public class Message_Sail_Create : Message_NetworkBehaviour
{
	public Message_Sail_Create(Messages type, MonoBehaviour_Network behaviour, Sail sail) : base(type, behaviour)
	{
		// RGDType.None marks this RGD_Sail as network payload only, separate from the Block_Sail
		// save record.
		this.rgdSail = new RGD_Sail(RGDType.None, sail);
	}

	public RGD_Sail rgdSail;
}

[Serializable]
public class Message_Sail_Rotate : Message_NetworkBehaviour
{
	public Message_Sail_Rotate(Messages type, MonoBehaviour_Network behaviour, float rotationDegree) : base(type, behaviour)
	{
		this.rotationDegree = rotationDegree;
	}

	public float rotationDegree;
}
