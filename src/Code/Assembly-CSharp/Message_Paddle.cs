using System;
using UnityEngine;

[Serializable]
public class Message_Paddle : Message_NetworkBehaviour
{
	public SerializableVector3 position;

	public SerializableVector3 direction;

	public float paddleForce;

	public Vector3 Position => position.Value;

	public Vector3 Direction => direction.Value;

	public Message_Paddle(Messages type, MonoBehaviour_Network behaviour, Vector3 position, Vector3 direction, float paddleForce)
		: base(type, behaviour)
	{
		this.position = new SerializableVector3(position);
		this.direction = new SerializableVector3(direction);
		this.paddleForce = paddleForce;
	}
}
