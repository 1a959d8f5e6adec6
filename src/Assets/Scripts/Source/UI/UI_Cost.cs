/*
 * Displays an item cost: Refresh copies the item and amount into cost and fills whichever of the
 * image, name, description and amount fields are assigned, from the item's inventory settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Cost : MonoBehaviour
{
    public Image image;
    public Text name;
    public Text description;
    public Text amount;
    [SerializeField] private bool showXBeforeAmount = false;

    [HideInInspector] public Cost cost; // Your cost

    public void Refresh(Cost newCost)
    {
        cost.item = newCost.item;
        cost.amount = newCost.amount;

        if (image != null)
        {
            image.sprite = cost.item.settings_Inventory.Sprite;
        }

        if (name != null)
        {
            name.text = cost.item.settings_Inventory.DisplayName;
        }

        if (amount != null)
        {
            // The amount text is still written but hidden for amounts of one or less, so a single
            // item shows no count.
            amount.gameObject.SetActiveSafe(cost.amount > 1);

            if (showXBeforeAmount)
            {
                amount.text = "x" + cost.amount;
            }
            else
            {
                amount.text = cost.amount.ToString();
            }
        }

        if (description != null)
        {
            description.text = cost.item.settings_Inventory.Description;
        }
    }
}
