using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class RGD_CookingPot : SerializableBehaviour
{
	public float cookTimer;

	public uint portions;

	public int recipeIndex;

	public RGD_CookingPot_Slot[] rgdSlots;

	public RGD_CookingPot(CookingTable cookingPot)
	{
		this.cookTimer = cookingPot.CookTimer;
		this.portions = cookingPot.Portions;
		this.recipeIndex = (cookingPot.CurrentRecipe != null) ? (int)cookingPot.CurrentRecipe.RecipeIndex : -1;
		List<RGD_CookingPot_Slot> slots = new List<RGD_CookingPot_Slot>();
		foreach (CookingTable_Slot slot in cookingPot.Slots)
		{
			if (slot.HasItem)
			{
				slots.Add(new RGD_CookingPot_Slot(slot));
			}
		}
		this.rgdSlots = slots.ToArray();
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("CookTimer", this.cookTimer);
		info.AddValue("Portions", this.portions);
		info.AddValue("RecipeIndex", this.recipeIndex);
		info.AddValue("Slots", this.rgdSlots);
	}

	public RGD_CookingPot(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "CookTimer":
				this.cookTimer = (float)entry.Value;
				break;
			case "Portions":
				this.portions = (uint)entry.Value;
				break;
			case "RecipeIndex":
				this.recipeIndex = (int)entry.Value;
				break;
			case "Slots":
				this.rgdSlots = (RGD_CookingPot_Slot[])entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.cookTimer = 0f;
		this.portions = 0u;
		this.recipeIndex = -1;
		this.rgdSlots = null;
	}
}
