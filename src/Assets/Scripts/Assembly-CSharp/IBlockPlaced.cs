public interface IBlockPlaced
{
	void OnBlockPlaced();
}
