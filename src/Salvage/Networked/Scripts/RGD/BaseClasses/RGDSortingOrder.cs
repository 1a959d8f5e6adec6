public enum RGDSortingOrder : byte
{
	Base,
	NetworkBehaviour,
	Pickups,
	Entities,
	TextWriterObjects,
	TreasurePoints
}
