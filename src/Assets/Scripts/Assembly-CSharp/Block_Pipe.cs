public class Block_Pipe : Block
{
	private Pipe[] pipes;

	public override void OnFinishedPlacement()
	{
		base.OnFinishedPlacement();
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
