/*
 * Open/close variant of the interactable. At index 0 it sets the animator bool true, relabels the
 * button to close and plays the open sound. At index 1 it does the reverse, and any other index
 * changes nothing.
 */
using UnityEngine;

public class Placeable_Interactable_OpenClose : Placeable_Interactable
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private string boolParameter;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventRef_open;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventRef_close;

	protected override void OnInteract()
	{
		base.OnInteract();
		if (currentIndex == 0)
		{
			animator.SetBool(boolParameter, value: true);
			button.localizationTerm = "Game/Close";
			FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_open, base.transform.position);
		}
		else if (currentIndex == 1)
		{
			animator.SetBool(boolParameter, value: false);
			button.localizationTerm = "Game/Open";
			FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_close, base.transform.position);
		}
	}

	protected override void BlockPlaced()
	{
		base.BlockPlaced();
		// The base registration runs first, then the animator is switched on for the placed block.
		animator.enabled = true;
	}
}
