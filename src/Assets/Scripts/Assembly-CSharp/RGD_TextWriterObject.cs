/*
 * Saves a TextWriterObject's text together with its object index, and restores the text onto an
 * existing instance, skipping null. The record is created with the TextWriterObjects sorting
 * order.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_TextWriterObject : RGD
{
	public string text;

	/// <summary>
	/// This holds the writer's own ObjectIndex, even though it is saved under the key
	/// BlockObjectIndex.
	/// </summary>
	public uint connectedObjectIndex;

	public RGD_TextWriterObject(RGDType type, TextWriterObject textWriterObj) : base(type, RGDSortingOrder.TextWriterObjects)
	{
		this.text = textWriterObj.GetText();
		this.connectedObjectIndex = textWriterObj.ObjectIndex;
	}

	public void RestoreTextWriterObject(TextWriterObject textWriterObject)
	{
		if (textWriterObject != null)
		{
			textWriterObject.SetText(this.text, false);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Text", this.text);
		info.AddValue("BlockObjectIndex", this.connectedObjectIndex);
	}

	public RGD_TextWriterObject(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name != null)
			{
				if (!(name == "Text"))
				{
					if (name == "BlockObjectIndex")
					{
						this.connectedObjectIndex = (uint)entry.Value;
					}
				}
				else
				{
					this.text = (string)entry.Value;
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		// Text starts as an empty string rather than null.
		this.text = string.Empty;
		this.connectedObjectIndex = 0U;
	}
}
