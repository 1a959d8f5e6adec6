/*
 * Saves a throwable anchor stand block: whether the anchor was thrown, whether it was fully
 * anchored and, only in those cases, the thrown anchor's world pose. RestoreBlock restores the
 * base block, then calls RestoreAnchorThrowable, which changes nothing unless the anchor had been
 * thrown. For a thrown anchor it reactivates and unparents the pickup model, puts it at the saved
 * pose and drops it to the floor if it had not settled. It then marks the stand as thrown and
 * fully anchored, blocks removal of the block, runs the rope and registers an anchor with the
 * raft.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_AnchorThrowable : RGD_Block
{
	public SerializableVector3 AnchorPosition;

	public SerializableVector3 AnchorRotation;

	public bool hasBeenThrown;

	public bool fullyAnchored;

	public RGD_AnchorThrowable(RGDType type, Block block, Anchor_Throwable_Stand anchorStand)
		: base(type, block)
	{
		this.hasBeenThrown = anchorStand.HasThrownAnchor;
		this.fullyAnchored = anchorStand.FullyAnchored;
		// The pose is captured only when the anchor is thrown or fully anchored. Restore reads it
		// only when hasBeenThrown is set.
		if (this.hasBeenThrown || this.fullyAnchored)
		{
			Transform thrownAnchor = anchorStand.GetThrownAnchor();
			this.AnchorPosition = new SerializableVector3(thrownAnchor.transform.position);
			this.AnchorRotation = new SerializableVector3(thrownAnchor.transform.eulerAngles);
		}
	}

	public void RestoreAnchorThrowable(Block block, Anchor_Throwable_Stand anchorStand)
	{
		if (this.hasBeenThrown)
		{
			GameObject pickupModel = anchorStand.PickupModel;
			pickupModel.SetActive(true);
			pickupModel.transform.SetParent(null);
			pickupModel.transform.eulerAngles = this.AnchorRotation.Value;
			pickupModel.transform.position = this.AnchorPosition.Value;
			// An unsettled anchor is placed at the first MASK_Obstruction hit straight below it.
			// With no hit it goes to GameManager.OceanBottom, keeping its x and z.
			if (!this.fullyAnchored)
			{
				RaycastHit hitInfo = default(RaycastHit);
				if (Physics.Raycast(pickupModel.transform.position, Vector3.down, out hitInfo, float.MaxValue, LayerMasks.MASK_Obstruction))
				{
					pickupModel.transform.position = hitInfo.point;
				}
				else
				{
					pickupModel.transform.position = new Vector3(pickupModel.transform.position.x, GameManager.OceanBottom, pickupModel.transform.position.z);
				}
			}
			// Set regardless of the saved fullyAnchored value, since the step above has already
			// placed the anchor on the floor.
			anchorStand.FullyAnchored = true;
			anchorStand.block = block;
			// The stand's block is locked against removal while its anchor is out.
			anchorStand.block.canBeRemoved = false;
			anchorStand.HasThrownAnchor = true;
			anchorStand.Rope.SetPosition(0, anchorStand.RopeConnectionTransform);
			anchorStand.Rope.SetPosition(1, pickupModel.transform);
			ComponentManager<Raft>.Value.AddAnchor(false, null);
		}
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		RestoreAnchorThrowable(block, block.GetComponent<Anchor_Throwable_Stand>());
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("AnchorPosition", this.AnchorPosition);
		info.AddValue("AnchorRotation", this.AnchorRotation);
		info.AddValue("HasBeenThrown", this.hasBeenThrown);
		info.AddValue("FullyAnchored", this.fullyAnchored);
	}

	public RGD_AnchorThrowable(SerializationInfo info, StreamingContext sc)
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
			case "HasBeenThrown":
				this.hasBeenThrown = (bool)current.Value;
				break;
			case "FullyAnchored":
				this.fullyAnchored = (bool)current.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.AnchorPosition = new SerializableVector3();
		this.AnchorRotation = new SerializableVector3();
		this.hasBeenThrown = false;
		this.fullyAnchored = false;
	}
}
