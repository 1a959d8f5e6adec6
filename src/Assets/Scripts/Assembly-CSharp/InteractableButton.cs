using System;
using UnityEngine;

public class InteractableButton : MonoBehaviour, IRaycastable
{
	public static DisplayTextManager displayTextManager;

	public Action OnButtonPressed;

	public string localizationTerm = "Game/Interact";

	[SerializeField]
	protected string keybindName = "Interact";

	public void OnIsRayed()
	{
		if (displayTextManager == null)
		{
			displayTextManager = ComponentManager<CanvasHelper>.Value.displayTextManager;
		}
		HandleOnIsRayed();
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if (displayTextManager != null)
		{
			displayTextManager.HideDisplayTexts();
		}
	}

	protected virtual void HandleOnIsRayed()
	{
		if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
		{
			displayTextManager.HideDisplayTexts();
			return;
		}
		ShowOnHoverText(localizationTerm, keybindName);
		if (MyInput.GetButtonDown(keybindName))
		{
			displayTextManager.HideDisplayTexts();
			Press();
		}
	}

	protected virtual void ShowOnHoverText(string p_localizationTerm, string p_keybindName)
	{
		displayTextManager.ShowText(Helper.GetTerm(p_localizationTerm, false), MyInput.Keybinds[p_keybindName].MainKey, 0, 0, true);
	}

	protected virtual void Press()
	{
		if (OnButtonPressed != null)
		{
			OnButtonPressed();
		}
	}
}
