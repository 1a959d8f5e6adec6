public enum EquipSlotType
{
	None,
	Head,
	Chest,
	Legs,
	Backpack,
	ZiplineTool
}
