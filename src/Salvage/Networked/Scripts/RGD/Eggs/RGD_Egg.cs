/*
 * Plain serializable record of one egg's raft-local position and its object index, saved by
 * default field serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class RGD_Egg
{
	public RGD_Egg(Vector3 localRaftPosition, uint eggObjectIndex)
	{
		this.localRaftPosition = new SerializableVector3(localRaftPosition);
		this.eggObjectIndex = eggObjectIndex;
	}

	public SerializableVector3 localRaftPosition;

	public uint eggObjectIndex;
}
