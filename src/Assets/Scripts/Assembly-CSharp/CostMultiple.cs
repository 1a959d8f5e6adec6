using System;

[Serializable]
public class CostMultiple
{
	public Item_Base[] items = new Item_Base[0];

	public int amount = 1;
}
