/*
 * Block subtype whose placement completion is handled entirely by the base block.
 */
using FMODUnity;
using UnityEngine;

public class FoundationArmor : Block
{
	[SerializeField]
	[EventRef]
	private string eventRef_reinforce;

	public override void OnFinishedPlacement()
	{
		base.OnFinishedPlacement();
	}
}
