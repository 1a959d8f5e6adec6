/*
 * Models a wet brick block that dries over dryTimeSeconds and can then be picked up. The component
 * stays disabled until placement finishes. After that, Update counts time on the host only, and
 * clients switch themselves off. When drying ends, the mesh changes to the dry mesh and the host
 * broadcasts Brick_Complete. Every placed brick joins the static PlayerNetworkManager.allBricks
 * list and leaves it on destroy. Pickup goes through the host: the host broadcasts and picks the
 * brick up directly, while a client sends the request to the host.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class Brick_Wet : Block, IRaycastable
{
	[SerializeField]
	private MeshFilter filter;

	[SerializeField]
	private Mesh dryMesh;

	public float dryTimeSeconds = 20f;

	public Cost pickup;

	private float timer;

	private PlayerNetworkManager playerNetworkManager;

	private Dravelin_Network network;

	private CanvasHelper canvas;

	/// <summary>
	/// For example, with dryTimeSeconds at 20, this becomes true once timer reaches 20.
	/// </summary>
	public bool Complete => timer >= dryTimeSeconds;

	public float Timer
	{
		get
		{
			return timer;
		}
		set
		{
			timer = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Keeps Update from running until OnFinishedPlacement enables the component.
		base.enabled = false;
	}

	public override void OnFinishedPlacement()
	{
		base.OnFinishedPlacement();
		base.enabled = true;
		timer = 0f;
		playerNetworkManager = ComponentManager<Network_Player>.Value.PlayerNetworkManager;
		network = ComponentManager<Dravelin_Network>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
		PlayerNetworkManager.allBricks.Add(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (PlayerNetworkManager.allBricks.Contains(this))
		{
			PlayerNetworkManager.allBricks.Remove(this);
		}
	}

	private void Update()
	{
		if (Dravelin_Network.IsHost)
		{
			if (!Complete)
			{
				timer += Time.deltaTime;
				if (timer >= dryTimeSeconds)
				{
					OnFinishedDrying();
				}
			}
		}
		else
		{
			// Clients never count drying time; they disable themselves on their first update.
			base.enabled = false;
		}
	}

	public void OnFinishedDrying()
	{
		// Clamping the timer makes Complete true even when this is called directly rather than
		// from Update.
		timer = dryTimeSeconds;
		base.enabled = false;
		filter.sharedMesh = dryMesh;
		// These references are null if OnFinishedPlacement has not run on this instance, so they
		// are fetched here when missing.
		if (network == null)
		{
			network = ComponentManager<Dravelin_Network>.Value;
		}
		if (playerNetworkManager == null)
		{
			playerNetworkManager = ComponentManager<Network_Player>.Value.PlayerNetworkManager;
		}
		if (Dravelin_Network.IsHost)
		{
			Message_Brick message_Brick = new Message_Brick(Messages.Brick_Complete, playerNetworkManager, base.ObjectIndex);
			network.RPC(message_Brick, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public override RGD Serialize_Save()
	{
		return new RGD_Brick(RGDType.Block_Brick, this);
	}

	public void OnIsRayed()
	{
		// The prompt appears only for a dried brick within use distance; otherwise any shown text
		// is hidden.
		if (Complete && Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
		{
			LocalizationParameters.itemX = pickup.item.settings_Inventory.DisplayName;
			canvas.displayTextManager.ShowText(Helper.GetTerm("Game/PickUpX", true), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
			if (MyInput.GetButtonDown("Interact"))
			{
				canvas.displayTextManager.HideDisplayTexts();
				Message_Brick message_Brick = new Message_Brick(Messages.Brick_Pickup, playerNetworkManager, base.ObjectIndex);
				if (Dravelin_Network.IsHost)
				{
					network.RPC(message_Brick, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					playerNetworkManager.PickupWetBrick(this);
				}
				else
				{
					network.SendP2P(network.HostID, message_Brick, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
			}
		}
		else
		{
			canvas.displayTextManager.HideDisplayTexts();
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if ((bool)canvas && (bool)canvas.displayTextManager)
		{
			canvas.displayTextManager.HideDisplayTexts();
		}
	}
}
