using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Extractor : SerializableBehaviour
{
	public uint objectIndex;

	public RGD_Tank processingTank;

	public RGD_Tank outputTank;

	public RGD_Extractor(Placeable_Extractor extractor)
	{
		this.objectIndex = extractor.ObjectIndex;
		this.processingTank = new RGD_Tank(extractor.processingTank);
		this.outputTank = new RGD_Tank(extractor.outputTank);
	}

	public virtual void RestoreExtractor(Placeable_Extractor extractor)
	{
		this.processingTank.RestoreTank(extractor.processingTank);
		this.outputTank.RestoreTank(extractor.outputTank);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("ObjectIndex", this.objectIndex);
		info.AddValue("ProcessingTank", this.processingTank);
		info.AddValue("OutputTank", this.outputTank);
	}

	public RGD_Extractor(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "ObjectIndex":
				this.objectIndex = (uint)entry.Value;
				break;
			case "ProcessingTank":
				this.processingTank = (RGD_Tank)entry.Value;
				break;
			case "OutputTank":
				this.outputTank = (RGD_Tank)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.objectIndex = 0u;
		this.processingTank = null;
		this.outputTank = null;
	}
}
