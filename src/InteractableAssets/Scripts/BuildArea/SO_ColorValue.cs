using UnityEngine;

public class SO_ColorValue : ScriptableObject
{
	public uint uniqueColorIndex;

	public Color paintColor = Color.white;

	public Color buttonColor = Color.white;

	public ColorMenu.PaintCost paintCost = new ColorMenu.PaintCost();

	public bool IsSameColor(SO_ColorValue other)
	{
		return other != null && other.uniqueColorIndex == uniqueColorIndex;
	}
}
