using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	private static SO_ColorValue[] allColors;

	[SerializeField]
	private SO_ColorValue selectedColorValue;

	public SO_ColorValue SelectedColorValue
	{
		get
		{
			return selectedColorValue;
		}
	}

	public static SO_ColorValue GetColorFromUniqueIndex(uint uniqueColorIndex)
	{
		if (allColors == null)
		{
			allColors = Resources.LoadAll<SO_ColorValue>("ColorValues");
		}
		return System.Array.Find(allColors, color => color.uniqueColorIndex == uniqueColorIndex);
	}

	public void SelectButtonFromColor(SO_ColorValue color)
	{
		selectedColorValue = color;
	}
}
