using System;
using UnityEngine;

[Serializable]
public class Message_Player_Update : Message_NetworkBehaviour
{
	public SerializableVector3 p;
	public float rx;
	public float ry;
	public float[] v;
	public byte c;
	public bool g;
	public bool r;
	public bool cr;
	public bool l;
	public bool h;
	public string[] anim_triggers;

	public Vector3 Position => p.Value;
	public float RotationX => rx;
	public float RotationY => ry;
	public Vector4 AnimationVelocity => new Vector4(v[0], v[1], v[2], v[3]);
	public ControllerType ControllerType => (ControllerType)c;
	public bool ControllerIsGrounded => g;
	public bool RaftAsParent => r;
	public bool Anim_Crouching => cr;
	public bool Anim_JustLanded => l;
	public bool Anim_ItemHit => h;

	public Message_Player_Update(Messages type, MonoBehaviour_Network behaviour, Network_Player player) : base(type, behaviour)
	{
		PersonController controller = player.PersonController;
		r = controller.HasRaftAsParent;
		p = new SerializableVector3(r ? player.transform.localPosition : player.transform.position);
		rx = player.playerPivot.eulerAngles.x;
		ry = player.transform.eulerAngles.y;
		Vector4 velocity = player.Animator.animTargetVelocity;
		v = new float[] { velocity.x, velocity.y, velocity.z, velocity.w };
		c = (byte)controller.controllerType;
		g = controller.controller.isGrounded;
		cr = controller.crouching;
		l = controller.justLanded;
		h = player.Animator.anim.GetBool("ItemHit");
		anim_triggers = player.Animator.GetTriggers();
	}
}
