using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildMenuItem_SelectBlock : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private Item_Base buildableItem;
    [SerializeField] private Image icon;
    [SerializeField] private BuildMenuItem_SelectSubCategory subCategory;
    /// <summary>
    /// This static cache is shared by all items. It is filled on first hover, after BuildMenu's
    /// Awake has registered it.
    /// </summary>
    private static BuildMenu buildMenu;

    private void OnValidate()
    {
        // Runs in the editor, so the icon follows whatever item is assigned.
        RefreshIcon();
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (buildMenu == null)
        {
            buildMenu = ComponentManager<BuildMenu>.Value;
        }

        if (buildMenu != null)
        {
            buildMenu.OnPointerEnterSubBlock(buildableItem);
        }

        // if we assign this in the editor, then assign the parent buildableitem from childbuildableitem
        // this was mainly for the 'subcategory' (building, terrain, rooms, etc)
        if (subCategory != null)
        {
            // Passes the hovered item up. The sub category forwards it to its main category, so
            // both icons show this item.
            subCategory.SetBuildableItem(buildableItem);
        }
    }

    private void RefreshIcon()
    {
        if (buildableItem != null && icon != null)
        {
            icon.sprite = buildableItem.settings_Inventory.Sprite;
        }
    }
}
