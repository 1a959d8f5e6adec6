public class Block_Pipe : Block
{
	private Pipe[] pipes;
	private BitmaskTile tile;

	public override void OnFinishedPlacement()
	{
		base.OnFinishedPlacement();
		tile = GetComponentInChildren<BitmaskTile>(true);
		TileBitmaskManager.AddTile(tile);
		if (tile != null)
		{
			tile.Refresh(true);
		}
		pipes = GetComponentsInChildren<Pipe>(true);
		foreach (Pipe pipe in pipes)
		{
			pipe.block_Pipe = this;
			pipe.OnPipePlaced();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		TileBitmaskManager.RemoveTile(tile);
		if (tile != null)
		{
			tile.RefreshNeighbours();
		}
		if (pipes == null)
		{
			return;
		}
		foreach (Pipe pipe in pipes)
		{
			pipe.isAboutToBeDestroyed = true;
		}
		foreach (Pipe pipe in pipes)
		{
			pipe.OnPipeRemoved();
		}
	}
}
