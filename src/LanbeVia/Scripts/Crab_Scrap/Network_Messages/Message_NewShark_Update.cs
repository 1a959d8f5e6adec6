/*
 * Adds a shark's biting flag and raft attachment to the base animal update. The one-letter fields
 * b and p hold the values behind the Biting and IsParentedToRaft properties.
 */
using System;

[Serializable]
public class Message_NewShark_Update : Message_Animal_Update
{
	public bool b;

	public bool p;

	public bool Biting
	{
		get
		{
			return b;
		}
		set
		{
			b = value;
		}
	}

	public bool IsParentedToRaft
	{
		get
		{
			return p;
		}
		set
		{
			p = value;
		}
	}

	public Message_NewShark_Update(Messages type, MonoBehaviour_Network behaviour, uint objectIndex, AI_StateMachine_Animal stateMachine, bool isBiting)
		: base(type, behaviour, objectIndex, stateMachine)
	{
		Biting = isBiting;
		IsParentedToRaft = stateMachine.transform.ParentedToRaft();
		// A raft-parented shark sends its local position, which matches the local-space lerp the
		// receiver uses while the shark is parented.
		if (IsParentedToRaft)
		{
			Position = new SerializableVector3(stateMachine.transform.localPosition);
		}
		else
		{
			Position = new SerializableVector3(stateMachine.transform.position);
		}
		Euler = new SerializableVector3(stateMachine.transform.rotation.eulerAngles);
	}
}
