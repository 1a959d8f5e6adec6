using System;
using FMODUnity;

[Serializable]
public class ItemInstance_Usable
{
	public PlayerAnimation AnimationOnSelect;

	[EventRef]
	public string EventRef_Break = string.Empty;
}
