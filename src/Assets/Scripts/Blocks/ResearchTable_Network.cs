/*
 * Defines the serializable messages for research tables. The create message carries the occupant
 * and the table slot, the close message carries the table slot, and the research message carries
 * the researcher and an item index.
 */
using Steamworks;
using System;

[Serializable]
public class Message_ResearchTable_Create : Message_NetworkBehaviour_SteamID
{
	public Message_ResearchTable_Create(Messages type, MonoBehaviour_Network behaviour, CSteamID activePlayer, ResearchTable table) : base(type, behaviour, activePlayer)
	{
		// The slot is wrapped in an RGD_Slot so that Deserialize can call RestoreSlot on the
		// receiving table.
		this.rgdSlot = new RGD_Slot(table.Slot, 0);
	}

	public RGD_Slot rgdSlot;
}

[Serializable]
public class Message_ResearchTable_Close : Message_NetworkBehaviour
{
	public RGD_Slot rgdSlot;

	public Message_ResearchTable_Close(Messages type, MonoBehaviour_Network behaviour, Slot tableSlot) : base(type, behaviour)
	{
		// The closing player's slot state travels with the close so that receivers can apply it
		// after closing.
		this.rgdSlot = new RGD_Slot(tableSlot, 0);
	}
}

[Serializable]
public class Message_ResearchTable_ResearchOrLearn : Message_NetworkBehaviour_SteamID
{
	public Message_ResearchTable_ResearchOrLearn(Messages type, MonoBehaviour_Network behaviour, CSteamID researcherID, int itemIndex) : base(type, behaviour, researcherID)
	{
		this.itemIndex = itemIndex;
	}

	public int itemIndex;
}
