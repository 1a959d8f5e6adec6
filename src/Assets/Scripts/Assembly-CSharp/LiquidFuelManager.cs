/*
 * Holds the fuel value assets in a static array and answers item lookups against it. It reports
 * whether an item is fuel, its fuel value, and its entry, optionally limited to one filtration
 * type. Lookups scan in order, skip null entries and return the first match. The first instance
 * persists across scenes; later ones destroy themselves.
 */
using UnityEngine;

public class LiquidFuelManager : MonoBehaviour
{
	public SO_FuelValue[] fuelTypes;

	public static SO_FuelValue[] fuelTypesStatic;

	private static bool initialized;

	private void Awake()
	{
		// Assigned before the duplicate check, so even a duplicate replaces the static array with
		// its own.
		fuelTypesStatic = fuelTypes;
		if (initialized)
		{
			Object.Destroy(base.gameObject);
		}
		else
		{
			initialized = true;
			DontDestroyOnLoadManager.AddGameObject(base.gameObject);
		}
	}

	public static bool IsItemFuel(Item_Base item)
	{
		SO_FuelValue[] array = fuelTypesStatic;
		foreach (SO_FuelValue sO_FuelValue in array)
		{
			if (!(sO_FuelValue == null) && sO_FuelValue.itemType == item)
			{
				return true;
			}
		}
		return false;
	}

	public static int GetFuelValueFromItem(Item_Base item)
	{
		SO_FuelValue fuelValueSOFromItem = GetFuelValueSOFromItem(item);
		if (fuelValueSOFromItem == null)
		{
			Debug.Log("Couldnt find fuel value on item" + item.UniqueName);
			// A value of -1 marks an item with no fuel entry.
			return -1;
		}
		return fuelValueSOFromItem.fuelValueOfType;
	}

	public static SO_FuelValue GetFuelValueSOFromItem(Item_Base item)
	{
		SO_FuelValue[] array = fuelTypesStatic;
		foreach (SO_FuelValue sO_FuelValue in array)
		{
			if (!(sO_FuelValue == null) && sO_FuelValue.itemType == item)
			{
				return sO_FuelValue;
			}
		}
		return null;
	}

	public static SO_FuelValue GetFuelValueSOFromItem(Item_Base item, SO_FuelValue[] fuelValues)
	{
		SO_FuelValue[] array = fuelValues;
		foreach (SO_FuelValue sO_FuelValue in array)
		{
			if (!(sO_FuelValue == null) && sO_FuelValue.itemType == item)
			{
				return sO_FuelValue;
			}
		}
		return null;
	}

	private static SO_FuelValue[] GetFilteredFuelValuesByFilterType(FuelValue_FiltrationType fVFilterType)
	{
		System.Collections.Generic.List<SO_FuelValue> list = new System.Collections.Generic.List<SO_FuelValue>();
		SO_FuelValue[] array = fuelTypesStatic;
		foreach (SO_FuelValue sO_FuelValue in array)
		{
			if (!(sO_FuelValue == null) && sO_FuelValue.fuelFiltrationType == fVFilterType)
			{
				list.Add(sO_FuelValue);
			}
		}
		// Returns an empty array when nothing matches, so the later lookup returns null.
		return list.ToArray();
	}

	public static SO_FuelValue GetFilteredFuelValueSoFromItem(Item_Base item, FuelValue_FiltrationType fVFilterType)
	{
		SO_FuelValue[] filteredFuelValuesByFilterType = GetFilteredFuelValuesByFilterType(fVFilterType);
		return GetFuelValueSOFromItem(item, filteredFuelValuesByFilterType);
	}
}
