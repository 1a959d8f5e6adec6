public enum PaintMode
{
	CameraPosition,
	LocalNormal
}
