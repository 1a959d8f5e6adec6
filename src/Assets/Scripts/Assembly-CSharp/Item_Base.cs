using UnityEngine;

public class Item_Base : ScriptableObject
{
	[SerializeField]
	private int uniqueIndex;

	[SerializeField]
	private string uniqueName;

	[SerializeField]
	private int maxUses = 1;

	[SerializeField]
	private Gradient barGradient = new Gradient();

	public ItemInstance_Inventory settings_Inventory = new ItemInstance_Inventory();

	public ItemInstance_Consumeable settings_consumeable = new ItemInstance_Consumeable();

	public ItemInstance_Cookable settings_cookable = new ItemInstance_Cookable();

	public ItemInstance_Equipment settings_equipment = new ItemInstance_Equipment();

	public ItemInstance_Usable settings_usable = new ItemInstance_Usable();

	public ItemInstance_Buildable settings_buildable = new ItemInstance_Buildable();

	public ItemInstance_Recipe settings_recipe = new ItemInstance_Recipe();

	public int UniqueIndex => uniqueIndex;

	public string UniqueName => uniqueName;

	public int MaxUses => maxUses;

	public Gradient BarGradient => barGradient;
}
