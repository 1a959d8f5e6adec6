using System;
using UnityEngine;

[Serializable]
public class Message_AxeHit : Message_NetworkBehaviour
{
	public SerializableVector3 hitPoint;

	public SerializableVector3 hitNormal;

	public int treeObjectIndex;

	public Vector3 HitPoint => hitPoint.Value;

	public Vector3 HitNormal => hitNormal.Value;

	public Message_AxeHit(Messages type, MonoBehaviour_Network behaviour, Vector3 hitPoint, Vector3 hitNormal, int treeObjectIndex)
		: base(type, behaviour)
	{
		this.hitPoint = new SerializableVector3(hitPoint);
		this.hitNormal = new SerializableVector3(hitNormal);
		this.treeObjectIndex = treeObjectIndex;
	}
}
