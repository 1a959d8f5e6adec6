using UnityEngine;

public class SO_FuelValue : ScriptableObject
{
	public Item_Base itemType;

	public int fuelValueOfType = 1;

	public FuelValue_FiltrationType fuelFiltrationType;
}
