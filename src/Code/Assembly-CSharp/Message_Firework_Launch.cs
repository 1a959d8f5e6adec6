using System;
using UnityEngine;

[Serializable]
public class Message_Firework_Launch : Message_NetworkBehaviour
{
	public SerializableVector3 position;

	public SerializableVector3 direction;

	public uint fireworkObjectIndex;

	public float lifeTime;

	public int fireworkColorIndex;

	public bool launchedFromHand;

	public Vector3 Position
	{
		get
		{
			return position.Value;
		}
	}

	public Vector3 Direction
	{
		get
		{
			return direction.Value;
		}
	}

	public Message_Firework_Launch(Messages type, MonoBehaviour_Network behaviour, Vector3 position, Vector3 direction, uint fireworkObjectIndex, float lifeTime, int fireworkColorIndex, bool launchedFromHand) : base(type, behaviour)
	{
		this.position = new SerializableVector3(position);
		this.direction = new SerializableVector3(direction);
		this.fireworkObjectIndex = fireworkObjectIndex;
		this.lifeTime = lifeTime;
		this.fireworkColorIndex = fireworkColorIndex;
		this.launchedFromHand = launchedFromHand;
	}
}
