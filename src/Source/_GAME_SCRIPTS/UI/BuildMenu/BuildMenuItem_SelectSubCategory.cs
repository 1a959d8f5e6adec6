/*
 * Subcategory button. On hover it selects its item in the BuildMenu, opens its vertical panel, and
 * passes the item up to its main category so that icon shows the last hovered entry. The static
 * CurrentSubCategory keeps at most one vertical panel open. The main category clears it when it
 * collapses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildMenuItem_SelectSubCategory : MonoBehaviour, IPointerEnterHandler
{
    public static BuildMenuItem_SelectSubCategory CurrentSubCategory;
    private static BuildMenu buildMenu;

    [SerializeField] private BuildMenuItem_SelectMainCategory mainCategory;
    [SerializeField] private Item_Base buildableItem;
    [SerializeField] private Image icon;
    [SerializeField] private GameObject verticalParent;

    private void OnValidate()
    {
        RefreshIcon();
    }

    private void Start()
    {
        SetVerticalParentState(false);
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

        SetVerticalParentState(true);

        // Without an assigned main category, only this subcategory's own state changes.
        if (mainCategory != null)
        {
            mainCategory.SetBuildableItem(buildableItem);
        }
    }

    /// <summary>
    /// BuildMenuItem_SelectBlock calls this when a block inside this panel is hovered, so the
    /// block's sprite travels from block to subcategory to main category.
    /// </summary>
    public void SetBuildableItem(Item_Base buildableItem)
    {
        this.buildableItem = buildableItem;
        RefreshIcon();

        if (mainCategory != null)
        {
            mainCategory.SetBuildableItem(buildableItem);
        }
    }

    public void SetVerticalParentState(bool state)
    {
        // Same one-open rule as the main category: the previous holder is closed before this one
        // becomes current.
        if (state && CurrentSubCategory != this)
        {
            if (CurrentSubCategory != null)
            {
                CurrentSubCategory.SetVerticalParentState(false);
            }

            CurrentSubCategory = this;
        }

        verticalParent.SetActiveSafe(state);
    }

    private void RefreshIcon()
    {
        if (buildableItem != null && icon != null)
        {
            icon.sprite = buildableItem.settings_Inventory.Sprite;
        }
    }
}
