using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_CookingPot_Slot : SerializableBehaviour
{
	public int slotIndex;

	public RGD_ItemInstance rgdItemInstance;

	public RGD_CookingPot_Slot(CookingTable_Slot slot)
	{
		this.slotIndex = slot.Index;
		this.rgdItemInstance = new RGD_ItemInstance(slot.CurrentItem);
	}

	public void RestoreSlot(CookingTable_Slot slot)
	{
		if (this.rgdItemInstance != null)
		{
			slot.InsertItem(null, this.rgdItemInstance.GetRealInstance());
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("SlotIndex", this.slotIndex);
		info.AddValue("ItemInstance", this.rgdItemInstance);
	}

	public RGD_CookingPot_Slot(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "SlotIndex":
				this.slotIndex = (int)entry.Value;
				break;
			case "ItemInstance":
				this.rgdItemInstance = (RGD_ItemInstance)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.slotIndex = -1;
		this.rgdItemInstance = null;
	}
}
