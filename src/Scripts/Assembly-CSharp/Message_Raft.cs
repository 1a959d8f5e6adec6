using System;

[Serializable]
public class Message_Raft : Message
{
	public float PositionX;

	public float PositionZ;

	public float RotationY;

	public float Velocity;

	public Message_Raft(Messages type, Raft raft) : base(type)
	{
		PositionX = raft.transform.position.x;
		PositionZ = raft.transform.position.z;
		RotationY = raft.transform.eulerAngles.y;
		Velocity = raft.Velocity.sqrMagnitude;
	}
}
