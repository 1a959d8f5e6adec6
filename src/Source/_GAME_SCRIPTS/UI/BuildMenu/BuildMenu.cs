using UnityEngine;
using UnityEngine.UI;

public class BuildMenu : MonoBehaviour
{
    [HeaderAttribute("References")]
    [SerializeField] private GameObject buildPanel;
    [SerializeField] private Image selectedBlockImage;
    [SerializeField] private Text selectedBlockName;
    [SerializeField] private Text selectedBlockDescription;
    [SerializeField] private Vector3 categoryBackgroundOffset = Vector3.zero;
    [SerializeField] private CostCollection costColletionPanel;
    [SerializeField] private CostCollection costColletionCursor;

    private GameObject currentSubParent;
    private BlockCreator blockCreator;
    private Item_Base currentBuildable;

    [HideInInspector]
    public Item_Base lastSelectedBuildabe;

    void Awake()
    {
        // Registered in Awake so that menu items, which look this up lazily on their first hover,
        // can find it.
        ComponentManager<BuildMenu>.Value = this;
    }

    private void Start()
    {
        buildPanel.SetActive(false);

        CanvasHelper.MenuCloseEvent += OnMenuClose;

        Destroy(GetComponent<Canvas>());//Destroy built in canvas so it doesn't fuck with our menu stack

    }

    public void Initialize(BlockCreator blockCreator)
    {
        this.blockCreator = blockCreator;

        // Update and SelectBlock rely on blockCreator. Update returns early until this has run.
        currentBuildable = blockCreator.GetCurrentBlockType();
        DisplayBlockInfo(currentBuildable);

    }

    // Do cost collection stuff
    private void Update()
    {
        if (blockCreator == null)
        {
            return;
        }

        // only refresh if blockcreatory is active (we need active blockCreator to get what is buildable)
        if (!blockCreator.gameObject.activeInHierarchy)
        {
            return;
        }

        // if current buildable is null or etc, dont refresh cost ui panel
        currentBuildable = blockCreator.GetCurrentBlockType();
        if (currentBuildable == null)
        {
            return;
        }

        bool isCurrentBuildableAnUpgradeItem = false;
        if( blockCreator.IsBuildableItemUpgradeItem( currentBuildable)) 
		{ // this stuff is so we cannot select a 'upgrade' in the block creator menu, thus not showing its cost
			// For an upgrade, the cost shown is that of the ghost block's item. The flag keeps
			// that cost off the panel, though the cursor still shows it.
			if( blockCreator.upgradePreview.ghostBlock != null) 
			{
				currentBuildable = blockCreator.upgradePreview.ghostBlock.buildableItem;
				isCurrentBuildableAnUpgradeItem = true;
			}
		}

        // Placeable items hide the cursor cost and also skip the panel refresh below.
        if (currentBuildable.settings_buildable.Placeable )
        {
            
            if (costColletionCursor.gameObject.activeInHierarchy)
            {
                costColletionCursor.gameObject.SetActive(false);
            }
            
            return;
        }


        // hide/show or refresh the cost ui panel stuff
        if (CanvasHelper.ActiveMenu != MenuType.BuildMenu)
        {
            if (costColletionCursor.gameObject.activeInHierarchy)
                costColletionCursor.gameObject.SetActive(false);
        }
        else
        {
            if (CanvasHelper.ActiveMenu == MenuType.BuildMenu && currentBuildable != null)
            {
                if (!costColletionCursor.gameObject.activeInHierarchy)
                    costColletionCursor.gameObject.SetActive(true);
            }
        }


        // The cursor is only active while the build menu is the active menu, so its cost only
        // updates then.
        if (costColletionCursor.gameObject.activeInHierarchy)
        {
			CostMultiple[] cost = currentBuildable.settings_recipe.NewCost;
            costColletionCursor.ShowCost(cost);
        }
		// The panel refreshes only for a non-upgrade item, and only while the panel is visible.
		if( !isCurrentBuildableAnUpgradeItem && buildPanel.activeInHierarchy && currentBuildable != null) 
		{
			CostMultiple[] cost = currentBuildable.settings_recipe.NewCost;
			costColletionPanel.ShowCost( cost );
		}
    }


    public void OnPointerEnterSubBlock(Item_Base buildableSubItem)
    {
        SelectBlock(buildableSubItem);
    }

    public void OnHammerDeselect()
    {
        // Hide the cost ui as we're not in hammer 
        costColletionCursor.gameObject.SetActive(false);
    }

    // Show what we look at in the top left corner of the UI + assign it to a variable (as last selected and current buildable)
    public void SelectBlock(Item_Base buildableItem)
    {
        if (buildableItem == null) { return; }

        // update visuals
        DisplayBlockInfo(buildableItem);

        // update internal states
        currentBuildable = buildableItem;
        lastSelectedBuildabe = buildableItem;
        // blockCreator is used without a null check, so Initialize must have run first.
        blockCreator.SetBlockTypeToBuild(currentBuildable.UniqueName);
    }

    // Update visuals on build menu stuff
    private void DisplayBlockInfo(Item_Base buildableItem)
    {
        selectedBlockImage.sprite = buildableItem.settings_Inventory.Sprite;
        selectedBlockName.text = buildableItem.settings_Inventory.DisplayName;
        selectedBlockDescription.text = buildableItem.settings_Inventory.Description;
    }

    // Remove the 'terrain/building' selection icons when the build menu closes
    private void OnMenuClose(MenuType menuType)
    {
        // The main category is cleared first. Its SetHorizontalParentState(false) also closes and
        // clears CurrentSubCategory, so the second check then usually finds null.
        if (menuType == MenuType.BuildMenu)
        {
            if (BuildMenuItem_SelectMainCategory.CurrentCategory != null)
            {
                BuildMenuItem_SelectMainCategory.CurrentCategory.SetHorizontalParentState(false);
                BuildMenuItem_SelectMainCategory.CurrentCategory = null;
            }

            if (BuildMenuItem_SelectSubCategory.CurrentSubCategory != null)
            {
                BuildMenuItem_SelectSubCategory.CurrentSubCategory.SetVerticalParentState(false);
                BuildMenuItem_SelectSubCategory.CurrentSubCategory = null;
            }

        }
    }
}
