public enum Axis
{
	None,
	X,
	Y,
	Z,
	NX,
	NY,
	NZ,
	All
}
