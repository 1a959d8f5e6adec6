using UnityEngine;
using UnityEngine.UI;

public class ResearchMenuItem : MonoBehaviour
{
    [SerializeField]
    private Text itemNameText;

    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Button learnButton;

    [SerializeField]
    private GameObject learnedObject;

    private Item_Base item;

    private Inventory_ResearchTable inventory;

    public bool Learned
    {
        get { return item.settings_recipe.Learned; }
    }

    public void Initialize(Item_Base item, Inventory_ResearchTable inventory)
    {
        this.item = item;
        this.inventory = inventory;
        itemNameText.text = item.settings_Inventory.DisplayName;
        itemImage.sprite = item.settings_Inventory.Sprite;
        Refresh();
    }

    public Item_Base GetItem()
    {
        return item;
    }

    public bool RequiresIngredient(Item_Base ingredient)
    {
        foreach (CostMultiple cost in item.settings_recipe.NewCost)
        {
            if (System.Array.IndexOf(cost.items, ingredient) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool CanLearn()
    {
        if (Learned)
        {
            return false;
        }
        foreach (CostMultiple cost in item.settings_recipe.NewCost)
        {
            if (!System.Array.Exists(cost.items, costItem => inventory.HasBeenResearched(costItem)))
            {
                return false;
            }
        }
        return true;
    }

    public void Refresh()
    {
        learnButton.interactable = CanLearn();
        learnedObject.SetActive(Learned);
    }

    public void LearnInstantly()
    {
        item.settings_recipe.Learned = true;
        Refresh();
    }

    public void Button_Learn()
    {
        if (CanLearn())
        {
            inventory.LearnItemNetworked(item, inventory.network.LocalSteamID);
        }
    }
}
