/*
 * After every refresh, shows the normal look when the requirement is met and a disabled look
 * otherwise, by swapping the background sprite and setting the canvas group to half or full
 * opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUI_CostBox_Disabled : BuildingUI_CostBox
{
	[SerializeField]
	private Image backgroundImage;

	[SerializeField]
	private Sprite normalSprite;

	[SerializeField]
	private Sprite disabledSprite;

	[SerializeField]
	private CanvasGroup canvasGroup;

	public override void Refresh()
	{
		base.Refresh();
		if (MeetsRequirements())
		{
			SetEnabled();
		}
		else
		{
			SetDisabled();
		}
	}

	public void SetDisabled()
	{
		// A missing background image or canvas group is simply skipped.
		if ((bool)backgroundImage)
		{
			backgroundImage.sprite = disabledSprite;
		}
		if ((bool)canvasGroup)
		{
			canvasGroup.alpha = 0.5f;
		}
	}

	public void SetEnabled()
	{
		if ((bool)backgroundImage)
		{
			backgroundImage.sprite = normalSprite;
		}
		if ((bool)canvasGroup)
		{
			canvasGroup.alpha = 1f;
		}
	}
}
