/*
 * Shows one cooking recipe in the UI: the recipe type label, the result's display name and sprite,
 * and the ingredient cost list. ShowRecipe fills these, and Start calls it with the serialized
 * recipe when showRecipeInStart is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CookingTable_Recipe_UI is a visual presentation of a given recipe in UI form (for use on screens like the recipe book)
/// </summary>
public class CookingTable_Recipe_UI : MonoBehaviour
{
    [SerializeField] private bool showRecipeInStart = false;
    [SerializeField] private SO_CookingTable_Recipe recipe = null;
    [SerializeField] private CostCollection costCollection = null;
    [SerializeField] private TextMeshProUGUI recipeTypeLabel = null;
    [SerializeField] private TextMeshProUGUI recipeLabel = null;
    [SerializeField] private Image recipeImage = null;

    public SO_CookingTable_Recipe Recipe
    {
        get
        {
            return this.recipe;
        }
    }

    private void Start()
    {
        if (showRecipeInStart)
        {
            this.ShowRecipe(this.recipe);
        }
    }

    /// <summary>
    /// A null recipe leaves the current display unchanged. The shown recipe isn't stored, so Recipe
    /// still returns the serialized one.
    /// </summary>
    public void ShowRecipe(SO_CookingTable_Recipe recipe)
    {
        if (recipe != null)
        {
            this.recipeTypeLabel.text = recipe.GetRecipeTypeLabel();
            this.recipeLabel.text = recipe.Result.settings_Inventory.DisplayName;
            this.costCollection.ShowCost(recipe.RecipeCost);
            this.recipeImage.sprite = recipe.Result.settings_Inventory.Sprite;
        }
    }
}
