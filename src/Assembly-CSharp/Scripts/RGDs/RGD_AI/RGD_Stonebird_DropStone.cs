/*
 * Saves and restores the stone bird's drop-stone AI state: whether it carries a stone and the drop
 * timer. Restore applies the base state first. Only when the given state is the drop-stone kind
 * does it then push the stone flag through SetStoneModelState and write the timer back. Any other
 * state type gets only the base restore.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Stonebird_DropStone : RGD_AI_State
{
	public bool hasStone;

	public float dropStoneTimer;

	public RGD_Stonebird_DropStone(AI_State_StoneBird_DropStone state)
		: base(state)
	{
		this.hasStone = state.HasStone;
		this.dropStoneTimer = state.DropStoneTimer;
	}

	public override void Restore(AI_State state)
	{
		base.Restore(state);
		AI_State_StoneBird_DropStone aI_State_StoneBird_DropStone = state as AI_State_StoneBird_DropStone;
		// The as-cast yields null for any other AI_State subtype, which skips both stone-specific
		// fields.
		if ((UnityEngine.Object)aI_State_StoneBird_DropStone != (UnityEngine.Object)null)
		{
			// The flag goes through SetStoneModelState, not a plain field write, so the stone
			// model is updated along with the flag.
			aI_State_StoneBird_DropStone.SetStoneModelState(this.hasStone);
			aI_State_StoneBird_DropStone.DropStoneTimer = this.dropStoneTimer;
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("HasStone", this.hasStone);
		info.AddValue("DropStoneTimer", this.dropStoneTimer);
	}

	public RGD_Stonebird_DropStone(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			switch (current.Name)
			{
			case "HasStone":
				this.hasStone = Helper.ObjToValue<bool>(current.Value);
				break;
			case "DropStoneTimer":
				this.dropStoneTimer = Helper.ObjToValue<float>(current.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.hasStone = false;
		this.dropStoneTimer = 0f;
	}
}
