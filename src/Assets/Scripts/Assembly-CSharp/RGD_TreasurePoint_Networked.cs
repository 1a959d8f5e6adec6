using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_TreasurePoint_Networked : SerializableBehaviour
{
	public int uniqueTreasureIndex;

	public uint objectIndex;

	public uint pickupObjectIndex;

	public bool hasLandmarkParent;

	public uint landmarkIndex;

	public SerializableVector3 localPosition;

	public SerializableVector3 localEuler;

	public int excavationProgress;

	public bool isRevealed;

	public bool hasLoot;

	public RGD_TreasurePoint_Networked(TreasurePoint treasurePoint)
	{
		this.uniqueTreasureIndex = treasurePoint.uniqueTreasureIndex;
		this.objectIndex = treasurePoint.ObjectIndex;
		this.pickupObjectIndex = treasurePoint.pickupNetworked.ObjectIndex;
		Landmark landmark = (treasurePoint.transform.parent != null) ? treasurePoint.transform.parent.GetComponent<Landmark>() : null;
		this.hasLandmarkParent = landmark != null;
		this.landmarkIndex = this.hasLandmarkParent ? landmark.uniqueLandmarkIndex : 0u;
		this.localPosition = new SerializableVector3(treasurePoint.transform.localPosition);
		this.localEuler = new SerializableVector3(treasurePoint.transform.localEulerAngles);
		this.excavationProgress = treasurePoint.currentExcevationProgress;
		this.isRevealed = treasurePoint.isRevealedViaDetector;
		this.hasLoot = treasurePoint.pickupNetworked.gameObject.activeSelf;
	}

	public TreasurePoint RestoreTreasurePoint(TreasurePointManager treasurePointManager)
	{
		return treasurePointManager.CreateTreasurePoint(this);
	}

	public TreasurePoint RestoreTreasurePoint(TreasurePoint treasurePoint)
	{
		treasurePoint.transform.localPosition = this.localPosition.Value;
		treasurePoint.transform.localEulerAngles = this.localEuler.Value;
		treasurePoint.SetExcevationProgress(this.excavationProgress, false);
		treasurePoint.isRevealedViaDetector = this.isRevealed;
		treasurePoint.pickupNetworked.gameObject.SetActiveSafe(this.hasLoot);
		return treasurePoint;
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("UniqueTreasureIndex", this.uniqueTreasureIndex);
		info.AddValue("ObjectIndex", this.objectIndex);
		info.AddValue("PickupObjectIndex", this.pickupObjectIndex);
		info.AddValue("HasLandmarkParent", this.hasLandmarkParent);
		info.AddValue("LandmarkIndex", this.landmarkIndex);
		info.AddValue("LocalPosition", this.localPosition);
		info.AddValue("LocalEuler", this.localEuler);
		info.AddValue("ExcavationProgress", this.excavationProgress);
		info.AddValue("IsRevealed", this.isRevealed);
		info.AddValue("HasLoot", this.hasLoot);
	}

	public RGD_TreasurePoint_Networked(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "UniqueTreasureIndex":
				this.uniqueTreasureIndex = Helper.ObjToValue<int>(entry.Value);
				break;
			case "ObjectIndex":
				this.objectIndex = Helper.ObjToValue<uint>(entry.Value);
				break;
			case "PickupObjectIndex":
				this.pickupObjectIndex = Helper.ObjToValue<uint>(entry.Value);
				break;
			case "HasLandmarkParent":
				this.hasLandmarkParent = Helper.ObjToValue<bool>(entry.Value);
				break;
			case "LandmarkIndex":
				this.landmarkIndex = Helper.ObjToValue<uint>(entry.Value);
				break;
			case "LocalPosition":
				this.localPosition = Helper.ObjToValue<SerializableVector3>(entry.Value);
				break;
			case "LocalEuler":
				this.localEuler = Helper.ObjToValue<SerializableVector3>(entry.Value);
				break;
			case "ExcavationProgress":
				this.excavationProgress = Helper.ObjToValue<int>(entry.Value);
				break;
			case "IsRevealed":
				this.isRevealed = Helper.ObjToValue<bool>(entry.Value);
				break;
			case "HasLoot":
				this.hasLoot = Helper.ObjToValue<bool>(entry.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.hasLandmarkParent = false;
		this.localPosition = new SerializableVector3();
		this.localEuler = new SerializableVector3();
		this.excavationProgress = 0;
		this.isRevealed = false;
		this.hasLoot = true;
	}
}
