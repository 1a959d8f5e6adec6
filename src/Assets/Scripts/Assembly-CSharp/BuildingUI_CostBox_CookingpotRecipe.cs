/// <summary>
/// A cost box whose label shows only the required amount, such as "x3".
/// </summary>
public class BuildingUI_CostBox_CookingpotRecipe : BuildingUI_CostBox
{
	public override void Refresh()
	{
		base.Refresh();
		SetLabel("x" + requiredAmount);
	}
}
