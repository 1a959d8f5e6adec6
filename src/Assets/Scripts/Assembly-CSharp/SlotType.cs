public enum SlotType
{
	Hotbar,
	Normal,
	Backpack,
	Equipment
}
