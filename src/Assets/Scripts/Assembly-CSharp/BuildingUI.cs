/*
 * Shows a world-space cost display only while no menu is open. While it is visible and
 * billboarding is on, each frame it turns its forward direction along the line from the player to
 * itself.
 */
using UnityEngine;

public class BuildingUI : MonoBehaviour
{
	public CostCollection cost;

	[SerializeField]
	private bool bilboard = true;

	/// <summary>
	/// Static: the first instance to start finds it, and every instance shares it afterwards.
	/// </summary>
	private static Transform player;

	private bool isVisible;

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		private set
		{
			isVisible = value;
		}
	}

	protected virtual void Start()
	{
		if (player == null)
		{
			player = Object.FindObjectOfType<Player>().transform;
		}
	}

	protected virtual void Update()
	{
		if (IsVisible && bilboard)
		{
			base.transform.rotation = Quaternion.LookRotation(base.transform.position - player.position);
		}
	}

	public virtual void Show()
	{
		if (CanvasHelper.ActiveMenu == MenuType.None)
		{
			base.gameObject.SetActive(true);
			IsVisible = true;
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		IsVisible = false;
	}
}
