/// <summary>
/// Ignores ray hovering until its block has been placed, then behaves like a normal interactable
/// button.
/// </summary>
public class BlockButton : InteractableButton, IBlockPlaced
{
	private bool hasBlockBeenPlaced;

	void IBlockPlaced.OnBlockPlaced()
	{
		hasBlockBeenPlaced = true;
	}

	protected override void HandleOnIsRayed()
	{
		if (hasBlockBeenPlaced)
		{
			base.HandleOnIsRayed();
		}
	}
}
