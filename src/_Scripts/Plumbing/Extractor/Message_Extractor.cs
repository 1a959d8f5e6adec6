/*
 * Network message that carries save data for a set of extractors. The constructor gathers the
 * GetSave result of each extractor it is given. RestoreExtractors later matches each saved entry
 * back to an extractor by object index and hands the entry to it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Message_Extractor_Create : Message_NetworkBehaviour
{
	public RGD_Extractor[] rgdExtractors;

	public Message_Extractor_Create(Messages type, MonoBehaviour_Network behaviour, Placeable_Extractor[] extractors)
		: base(type, behaviour)
	{
		// With a null array, rgdExtractors stays null, which RestoreExtractors treats as nothing
		// to restore.
		if (extractors == null)
		{
			return;
		}
		List<RGD_Extractor> list = new List<RGD_Extractor>();
		for (int i = 0; i < extractors.Length; i++)
		{
			Placeable_Extractor placeable_Extractor = extractors[i];
			// Null extractors and those whose GetSave returns null are left out. An unplaced
			// biofuel extractor is one example, so the array can be shorter than the input.
			if (!(placeable_Extractor == null))
			{
				RGD_Extractor save = placeable_Extractor.GetSave();
				if (save != null)
				{
					list.Add(save);
				}
			}
		}
		rgdExtractors = list.ToArray();
	}

	public void RestoreExtractors(Placeable_Extractor[] extractors)
	{
		if (extractors == null || !extractors.ContainsItems())
		{
			return;
		}
		if (rgdExtractors == null || !rgdExtractors.ContainsItems())
		{
			return;
		}
		RGD_Extractor[] array = rgdExtractors;
		foreach (RGD_Extractor rGD_Extractor in array)
		{
			if (rGD_Extractor != null)
			{
				GetExtractorFromObjectIndex(extractors, rGD_Extractor.objectIndex).RestoreExtractor(rGD_Extractor);
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first extractor with a matching ObjectIndex, or null when
	/// none matches.
	/// </summary>
	private Placeable_Extractor GetExtractorFromObjectIndex(Placeable_Extractor[] extractors, uint objectIndex)
	{
		for (int i = 0; i < extractors.Length; i++)
		{
			if (extractors[i].ObjectIndex == objectIndex)
			{
				return extractors[i];
			}
		}
		return null;
	}
}
