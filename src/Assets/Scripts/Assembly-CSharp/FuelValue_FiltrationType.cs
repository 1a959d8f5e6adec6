public enum FuelValue_FiltrationType
{
	Fuel,
	Water,
	Honey,
	Organic
}
