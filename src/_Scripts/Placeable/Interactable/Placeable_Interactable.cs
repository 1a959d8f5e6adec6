/*
 * Networked button block that steps an integer index from 0 up to maxIndex, once for each accepted
 * press. At the top it wraps back to 0 when looping; otherwise it refuses the press. Presses
 * arrive as network messages, and subclasses react to every index change through OnInteract. The
 * index is saved with the block and put back through RestoreIndex.
 */
using Steamworks;
using UnityEngine;

public class Placeable_Interactable : MonoBehaviour_ID_Network, IBlockPlaced
{
	[SerializeField]
	protected Block_Interactable blockInteractable;

	[SerializeField]
	protected InteractableButton_Networked button;

	[SerializeField]
	protected int currentIndex;

	[SerializeField]
	private int maxIndex = 1;

	[SerializeField]
	private bool loopIndex = true;

	public int CurrentIndex => currentIndex;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this, typeof(Placeable_Interactable));
	}

	void IBlockPlaced.OnBlockPlaced()
	{
		BlockPlaced();
	}

	protected virtual void OnInteract()
	{
	}

	protected virtual void BlockPlaced()
	{
		NetworkIDManager.AddNetworkID(this, typeof(Placeable_Interactable));
	}

	private bool ButtonPress()
	{
		// Without looping, a press at maxIndex is refused and the index stays where it is. With
		// maxIndex 1 the index goes 0 then 1, and every later press is refused.
		if (currentIndex == maxIndex && !loopIndex)
		{
			return false;
		}
		currentIndex++;
		// With looping and maxIndex 1, presses run 0, 1, 0, 1 and so on.
		if (currentIndex > maxIndex)
		{
			currentIndex = 0;
		}
		OnInteract();
		return true;
	}

	public override RGD Serialize_Save()
	{
		return new RGD_Block_Interactable(RGDType.Block_Interactable, blockInteractable, CurrentIndex);
	}

	/// <summary>
	/// Sets the index directly, without checking it against maxIndex. It then replays OnInteract so
	/// a subclass can bring its state in line with the restored index.
	/// </summary>
	public void RestoreIndex(int index)
	{
		currentIndex = index;
		OnInteract();
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.InteractableButtonPress:
		{
			Message_InteractableButtonPress message_InteractableButtonPress = msg as Message_InteractableButtonPress;
			// A message already marked as failed skips the index change. Otherwise the result of
			// ButtonPress overwrites the flag, so the button feedback shows whether the press took
			// effect.
			if (message_InteractableButtonPress.success)
			{
				message_InteractableButtonPress.success = ButtonPress();
			}
			button.PlayButtonFeedback(message_InteractableButtonPress.success);
			return true;
		}
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
