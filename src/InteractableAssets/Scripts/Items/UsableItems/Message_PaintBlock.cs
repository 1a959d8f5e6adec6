/*
 * Network message for one paint action. It carries the block's object index in boi, both colours
 * by their unique indexes, the side, the pattern index and the particle position packed as integer
 * hundredths.
 */
using Steamworks;
using UnityEngine;

[System.Serializable]
public class Message_PaintBlock : Message_NetworkBehaviour
{
	public int x;

	public int y;

	public int z;

	public uint boi;

	public uint ci;

	public uint pci;

	public int ps;

	public uint pi;

	/// <summary>
	/// Values round trip through hundredths, truncated toward zero: 1.234 is stored as 123 and read
	/// back as 1.23.
	/// </summary>
	public Vector3 LocalLockedPivotPosition
	{
		get
		{
			return new Vector3((float)x / 100f, (float)y / 100f, (float)z / 100f);
		}
		set
		{
			x = (int)(value.x * 100f);
			y = (int)(value.y * 100f);
			z = (int)(value.z * 100f);
		}
	}

	public Message_PaintBlock(Messages type, MonoBehaviour_Network behaviour, uint blockObjectIndex, Vector3 position, SO_ColorValue color, SO_ColorValue patternColor, int paintSide, uint patternIndex)
		: base(type, behaviour)
	{
		LocalLockedPivotPosition = position;
		boi = blockObjectIndex;
		ci = color.uniqueColorIndex;
		pci = patternColor.uniqueColorIndex;
		ps = paintSide;
		pi = patternIndex;
	}
}
