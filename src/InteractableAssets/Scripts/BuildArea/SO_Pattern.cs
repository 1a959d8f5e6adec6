using UnityEngine;

public class SO_Pattern : ScriptableObject
{
	public uint uniquePatternIndex;
}
