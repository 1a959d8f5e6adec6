/*
 * Saves a stationary anchor block: the anchor's world position and rotation, whether it is up at
 * the top, whether it had reached the bottom, and the joint distance. On load, RestoreBlock
 * restores the base block and then calls RestoreAnchor, which does nothing for an anchor at the
 * top. For a lowered anchor it detaches the body as kinematic and places it at the saved pose,
 * dropping it down first if it had not yet settled. It then reattaches both rope ends, restores
 * the joint distance and registers an anchor with the raft.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_AnchorStationary : RGD_Block
{
	public SerializableVector3 AnchorPosition;

	public SerializableVector3 AnchorRotation;

	public bool anchorAtTop;

	public bool atBottom;

	public float jointDistance;

	public RGD_AnchorStationary(RGDType type, Block block, Anchor_Stationary anchor)
		: base(type, block)
	{
		this.AnchorPosition = new SerializableVector3(anchor.GetAnchorTransform().position);
		this.AnchorRotation = new SerializableVector3(anchor.GetAnchorTransform().eulerAngles);
		// An anchor that is still dropping counts as not at the top, so a save taken mid-drop is
		// restored as a lowered anchor.
		this.anchorAtTop = (!anchor.AtBottom && !anchor.DroppingAnchor);
		this.atBottom = anchor.AtBottom;
		this.jointDistance = anchor.JointDistance;
	}

	public void RestoreAnchor(Anchor_Stationary anchor)
	{
		if (!this.anchorAtTop)
		{
			anchor.AtBottom = true;
			anchor.CanUse = true;
			anchor.DroppingAnchor = false;
			Rigidbody anchorBody = anchor.GetAnchorBody();
			anchorBody.isKinematic = true;
			// Unparented so the saved world pose is applied directly and the body no longer moves
			// with its former parent.
			anchorBody.transform.SetParent(null);
			anchorBody.transform.eulerAngles = this.AnchorRotation.Value;
			anchorBody.transform.position = this.AnchorPosition.Value;
			// A save taken before the anchor settled is finished here. A downward ray against
			// MASK_Obstruction gives the resting point; if nothing is hit, the body goes to
			// GameManager.OceanBottom at the same x and z.
			if (!this.atBottom)
			{
				RaycastHit hitInfo = default(RaycastHit);
				if (Physics.Raycast(anchorBody.transform.position, Vector3.down, out hitInfo, float.MaxValue, LayerMasks.MASK_Obstruction))
				{
					anchorBody.transform.position = hitInfo.point;
				}
				else
				{
					anchorBody.transform.position = new Vector3(anchorBody.transform.position.x, GameManager.OceanBottom, anchorBody.transform.position.z);
				}
			}
			anchor.Rope.SetPosition(0, anchorBody.transform);
			anchor.Rope.SetPosition(1, anchor.RopeConnectionPoint);
			anchor.JointDistance = this.jointDistance;
			// Reached only on the lowered path, so each restored lowered anchor adds exactly one
			// registration with the raft.
			ComponentManager<Raft>.Value.AddAnchor(false, null);
		}
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		RestoreAnchor(block.GetComponent<Anchor_Stationary>());
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("AnchorPosition", this.AnchorPosition);
		info.AddValue("AnchorRotation", this.AnchorRotation);
		info.AddValue("AnchorAtTop", this.anchorAtTop);
		info.AddValue("AtBottom", this.atBottom);
		info.AddValue("JointDistance", this.jointDistance);
	}

	public RGD_AnchorStationary(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			switch (current.Name)
			{
			case "AnchorPosition":
				this.AnchorPosition = (SerializableVector3)current.Value;
				break;
			case "AnchorRotation":
				this.AnchorRotation = (SerializableVector3)current.Value;
				break;
			case "AnchorAtTop":
				this.anchorAtTop = (bool)current.Value;
				break;
			case "AtBottom":
				this.atBottom = (bool)current.Value;
				break;
			case "JointDistance":
				this.jointDistance = (float)current.Value;
				break;
			}
		}
	}

	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.AnchorPosition = new SerializableVector3();
		this.AnchorRotation = new SerializableVector3();
		this.anchorAtTop = true;
		this.atBottom = false;
		this.jointDistance = 0f;
	}
}
