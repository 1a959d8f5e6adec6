using System;

[Serializable]
public class Cost
{
	public Item_Base item;

	public int amount = 1;
}
