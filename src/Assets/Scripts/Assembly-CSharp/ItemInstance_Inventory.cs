using System;
using UnityEngine;

[Serializable]
public class ItemInstance_Inventory
{
	public string LocalizationTerm;

	public string DisplayName;

	public string Description;

	public Sprite Sprite;

	public bool Stackable = true;

	public int StackSize = 20;
}
