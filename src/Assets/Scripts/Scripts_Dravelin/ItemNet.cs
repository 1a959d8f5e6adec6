public class ItemNet : PickupItem
{
	public ItemCollector itemCollector;
}
