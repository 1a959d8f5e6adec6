/*
 * Main category button in the build menu. Hovering it selects its item in the BuildMenu and opens
 * its horizontal child panel. The static CurrentCategory keeps only one such panel open at a time.
 * Collapsing a category also closes whichever subcategory's vertical panel is open, so moving to
 * another main category tidies up both levels.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildMenuItem_SelectMainCategory : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// Shared by all instances; BuildMenu resets it to null when the build menu closes.
    /// </summary>
    public static BuildMenuItem_SelectMainCategory CurrentCategory;
    private static BuildMenu buildMenu;

    [SerializeField] private Image icon;
    [SerializeField] private GameObject horizontalParent;
    [SerializeField] private Item_Base buildableItem;

    private void Start()
    {
        SetHorizontalParentState(false);
    }

    private void OnValidate()
    {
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

        SetHorizontalParentState(true);
    }

    public void SetBuildableItem(Item_Base buildableItem)
    {
        this.buildableItem = buildableItem;
        RefreshIcon();
    }

    public void SetHorizontalParentState(bool state)
    {
        // The open subcategory is torn down first so its vertical panel does not stay visible once
        // the row holding it is hidden.
        if (!state && BuildMenuItem_SelectSubCategory.CurrentSubCategory != null)
        {
            BuildMenuItem_SelectSubCategory.CurrentSubCategory.SetVerticalParentState(false);
            BuildMenuItem_SelectSubCategory.CurrentSubCategory = null;
        }

        // The check against this ends the recursion, because the previous category is closed with
        // false and never re-enters this branch.
        if (state && CurrentCategory != this)
        {
            if (CurrentCategory != null)
            {
                CurrentCategory.SetHorizontalParentState(false);
            }

            CurrentCategory = this;
        }

        horizontalParent.SetActiveSafe(state);
    }

    private void RefreshIcon()
    {
        if (buildableItem != null && icon != null)
        {
            icon.sprite = buildableItem.settings_Inventory.Sprite;
        }
    }
}
