using System;

[Serializable]
public class ItemInstance_Consumeable
{
	public FoodForm FoodForm;

	public FoodType FoodType;

	public float HungerYield;

	public float ThirstYield;

	public float BonusHungerYield;

	public float BonusThirstYield;

	public Cost ItemAfterUse = new Cost();
}
