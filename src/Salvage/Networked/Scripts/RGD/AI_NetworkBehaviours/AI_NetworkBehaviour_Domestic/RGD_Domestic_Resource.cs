/*
 * Adds the regeneration count of a ResourceRegenerative to the saved domestic data. The count is
 * read from the resource passed in alongside the behaviour and is written back by
 * RestoreDomesticResource.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Domestic_Resource : RGD_Domestic
{
	public RGD_Domestic_Resource(AI_NetworkBehaviour_Domestic domesticBehaviour, ResourceRegenerative resource) : base(domesticBehaviour)
	{
		this.regenCount = resource.GetRegenCount();
	}

	public void RestoreDomesticResource(ResourceRegenerative resource)
	{
		// Only tamed animals get the count back, and a count of -1 (the SetDefaults value for a
		// missing RegenCount) skips the restore.
		if (this.isTamed && this.regenCount != -1f)
		{
			resource.SetRegenCount(this.regenCount, true);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("RegenCount", this.regenCount);
	}

	public RGD_Domestic_Resource(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			string name = serializationEntry.Name;
			if (name != null)
			{
				if (name == "RegenCount")
				{
					this.regenCount = Helper.ObjToValue<float>(serializationEntry.Value);
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.regenCount = -1f;
	}

	public float regenCount;
}
