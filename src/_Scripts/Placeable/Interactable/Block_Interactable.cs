public class Block_Interactable : Block
{
	public override RGD_Block GetBlockCreationData()
	{
		return new RGD_Block_Interactable(RGDType.Block_Interactable, this, GetComponent<Placeable_Interactable>().CurrentIndex);
	}
}
