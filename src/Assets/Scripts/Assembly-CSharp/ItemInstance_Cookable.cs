using System;

[Serializable]
public class ItemInstance_Cookable
{
	public Cost CookingResult = new Cost();

	public int CookingSlotsRequired = 1;

	public float CookingTime;
}
