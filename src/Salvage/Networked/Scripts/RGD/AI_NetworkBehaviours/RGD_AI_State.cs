/*
 * Base save record for a single AI state, holding its stateIndex. Subclasses such as RGD_AI_Revive
 * add fields and override Restore to apply them to the matching AI_State.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_AI_State : SerializableBehaviour
{
	public RGD_AI_State(AI_State state)
	{
		this.stateIndex = state.stateIndex;
	}

	/// <summary>
	/// Does nothing at this level. A subclass override supplies the per-state restore, and the
	/// stored index is not applied here.
	/// </summary>
	public virtual void Restore(AI_State state)
	{
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("StateIndex", this.stateIndex);
	}

	public RGD_AI_State(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			string name = serializationEntry.Name;
			if (name != null)
			{
				if (name == "StateIndex")
				{
					this.stateIndex = Helper.ObjToValue<uint>(serializationEntry.Value);
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.stateIndex = 0U;
	}

	public uint stateIndex;
}
