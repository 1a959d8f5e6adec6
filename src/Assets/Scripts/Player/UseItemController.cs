using UnityEngine;

public class UseItemController : MonoBehaviour
{
    [SerializeField]
    private ItemModelConnection[] itemConnections;

    private Item_Base currentItem;

    public Item_Base GetCurrentItemInHand()
    {
        return currentItem;
    }

    public void Select(Item_Base item)
    {
        currentItem = item;
        foreach (ItemModelConnection connection in itemConnections)
        {
            connection.SetActive(item != null && connection.item.UniqueIndex == item.UniqueIndex);
        }
    }
}
