public enum PickupItemType
{
	Default,
	DomesticAnimal,
	ItemNet,
	NoteBookNote
}
