/*
 * Captures the text of a set of signs into a serializable network message and later writes that
 * text back onto matching signs. The constructor takes the snapshot. RestoreSigns pairs each
 * stored entry with the live sign whose ObjectIndex equals the entry's connectedObjectIndex.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Message_Sign_Create : Message_NetworkBehaviour
{
	public RGD_TextWriterObject[] rgdsigns;

	public Message_Sign_Create(Messages p_type, MonoBehaviour_Network p_behaviour, TextWriterObject[] p_signs)
		: base(p_type, p_behaviour)
	{
		List<RGD_TextWriterObject> list = new List<RGD_TextWriterObject>();
		// When p_signs is null, rgdsigns is never assigned and stays null.
		if (p_signs == null)
		{
			return;
		}
		for (int i = 0; i < p_signs.Length; i++)
		{
			// Signs with empty text are left out, so rgdsigns can be shorter than p_signs.
			if (p_signs[i].GetText() != string.Empty)
			{
				list.Add(new RGD_TextWriterObject(RGDType.Block, p_signs[i]));
			}
		}
		rgdsigns = list.ToArray();
	}

	public void RestoreSigns(TextWriterObject[] p_signs)
	{
		if (p_signs == null || p_signs.Length == 0)
		{
			return;
		}
		RGD_TextWriterObject[] array = rgdsigns;
		foreach (RGD_TextWriterObject rGD_TextWriterObject in array)
		{
			if (rGD_TextWriterObject != null)
			{
				TextWriterObject signFromObjectIndex = GetSignFromObjectIndex(p_signs, rGD_TextWriterObject.connectedObjectIndex);
				signFromObjectIndex.SetText(rGD_TextWriterObject.text);
			}
		}
	}

	/// <summary>
	/// This is a linear search that returns the first sign with a matching ObjectIndex, or null if
	/// none matches.
	/// </summary>
	private TextWriterObject GetSignFromObjectIndex(TextWriterObject[] p_signs, uint objectIndex)
	{
		for (int i = 0; i < p_signs.Length; i++)
		{
			if (p_signs[i].ObjectIndex == objectIndex)
			{
				return p_signs[i];
			}
		}
		return null;
	}
}
