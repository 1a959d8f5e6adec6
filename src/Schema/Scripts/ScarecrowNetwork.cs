/*
 * Bundles the saved state of several scarecrows into one network message. On restore, each saved
 * entry is matched to a scarecrow by block object index and applied to it.
 */
using Steamworks;
using System;

[Serializable]
public class Message_Scarecrow_Create : Message_NetworkBehaviour
{
	public RGD_Scarecrow[] rgd_scareCrows;

	public Message_Scarecrow_Create(Messages type, MonoBehaviour_Network behaviour, Scarecrow[] scarecrows) : base(type, behaviour)
	{
		// Entries keep the input order, and each is built from that scarecrow's block field, so
		// that field must already be set.
		this.rgd_scareCrows = new RGD_Scarecrow[scarecrows.Length];

		for (int i = 0; i < rgd_scareCrows.Length; i++)
		{
			this.rgd_scareCrows[i] = new RGD_Scarecrow(RGDType.Block_Scarecrow, scarecrows[i].block, scarecrows[i]);
		}
	}

	public void RestoreScareCrows(Scarecrow[] scareCrows, NetworkIDManager manager)
	{
		foreach (RGD_Scarecrow rgd in rgd_scareCrows)
		{
			// Null entries are skipped.
			if (rgd == null)
				continue;

			var scarecrow = GetScareCrowFromObjectIndex(scareCrows, rgd.BlockObjectIndex);

			rgd.RestoreScarecrow(scarecrow);
		}
	}

	Scarecrow GetScareCrowFromObjectIndex(Scarecrow[] scareCrows, uint objectIndex)
	{
		// Linear search; the first scarecrow whose ObjectIndex matches wins, and null is returned
		// when none matches.
		for (int i = 0; i < scareCrows.Length; i++)
		{
			if (scareCrows[i].ObjectIndex == objectIndex)
				return scareCrows[i];
		}
		return null;
	}
}
