/*
 * Saves the grab-stone timer of the stone bird's grab-stone AI state on top of the base state
 * record. It copies the timer from the live state, writes it under GrabStoneTimer, and reads it
 * back by name in the serialization constructor. Restore copies it onto a state of the matching
 * type after the base restore.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Stonebird_GrabStone : RGD_AI_State
{
	public float grabStoneTimer;

	public RGD_Stonebird_GrabStone(AI_State_StoneBird_GrabStone state)
		: base(state)
	{
		this.grabStoneTimer = state.grabStoneTimer;
	}

	public override void Restore(AI_State state)
	{
		base.Restore(state);
		AI_State_StoneBird_GrabStone aI_State_StoneBird_GrabStone = state as AI_State_StoneBird_GrabStone;
		if ((UnityEngine.Object)aI_State_StoneBird_GrabStone != (UnityEngine.Object)null)
		{
			aI_State_StoneBird_GrabStone.grabStoneTimer = this.grabStoneTimer;
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("GrabStoneTimer", this.grabStoneTimer);
	}

	public RGD_Stonebird_GrabStone(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			string name = current.Name;
			if (name == "GrabStoneTimer")
			{
				this.grabStoneTimer = Helper.ObjToValue<float>(current.Value);
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.grabStoneTimer = 0f;
	}
}
