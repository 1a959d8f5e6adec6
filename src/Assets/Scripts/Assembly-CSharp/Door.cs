/*
 * Networked door block that toggles an animator flag and its collider, playing sounds on open, on
 * close start and on close finish. The host applies a toggle locally and broadcasts it to the
 * other peers. A client only sends the requested message to the host and leaves its own door
 * untouched. Nothing happens until OnBlockPlaced sets the placed flag. The open flag is saved and
 * replayed to newly created copies.
 */
using FMODUnity;
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class Door : MonoBehaviour_Network, IRaycastable
{
	public bool open;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Collider doorCollider;

	[SerializeField]
	[EventRef]
	private string eventRef_Open;

	[SerializeField]
	[EventRef]
	private string eventRef_Close;

	[SerializeField]
	[EventRef]
	private string eventRef_CloseSqueal;

	private Dravelin_Network network;

	private CanvasHelper canvas;

	private bool placed;

	private void Start()
	{
		if (network == null)
		{
			network = ComponentManager<Dravelin_Network>.Value;
		}
		network = ComponentManager<Dravelin_Network>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
	}

	public void OnBlockPlaced()
	{
		placed = true;
	}

	public void Open()
	{
		if (placed)
		{
			open = true;
			if (doorCollider != null)
			{
				// Opening disables the collider so the doorway is passable; Close re-enables it.
				doorCollider.enabled = false;
			}
			animator.SetBool("Open", open);
			RuntimeManager.PlayOneShotAttached(eventRef_Open, base.gameObject);
		}
	}

	private void Close()
	{
		if (placed)
		{
			open = false;
			if (doorCollider != null)
			{
				doorCollider.enabled = true;
			}
			animator.SetBool("Open", open);
			// The squeal plays as closing starts; the closing sound comes later from the
			// Animation_DoorClosed animation event.
			RuntimeManager.PlayOneShotAttached(eventRef_CloseSqueal, base.gameObject);
		}
	}

	public void Animation_DoorClosed()
	{
		if (placed)
		{
			RuntimeManager.PlayOneShotAttached(eventRef_Close, base.gameObject);
		}
	}

	public override RGD Serialize_Save()
	{
		return new RGD_Door(RGDType.Block_Door, GetComponent<Block>(), open);
	}

	public override void Serialize_Create()
	{
		// Only an open door needs a creation message; a closed one sends nothing.
		if (open)
		{
			AddMessage(new Message_NetworkBehaviour(Messages.Door_Open, this));
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Door_Open:
			Open();
			return true;
		case Messages.Door_Close:
			Close();
			return true;
		default:
			// Returning false leaves other message types unhandled by this door.
			return false;
		}
	}

	public void OnIsRayed()
	{
		if (!(canvas == null))
		{
			if (Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
			{
				canvas.displayTextManager.ShowText(open ? Helper.GetTerm("Game/Close", false) : Helper.GetTerm("Game/Open", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
				if (MyInput.GetButtonDown("Interact"))
				{
					if (Dravelin_Network.IsHost)
					{
						if (open)
						{
							Close();
							network.RPC(new Message_NetworkBehaviour(Messages.Door_Close, this), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
						}
						else
						{
							Open();
							network.RPC(new Message_NetworkBehaviour(Messages.Door_Open, this), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
						}
					}
					else
					{
						// The request names the opposite of the current state; for example, an
						// open door asks for Door_Close.
						network.SendP2P(network.HostID, new Message_NetworkBehaviour((!open) ? Messages.Door_Open : Messages.Door_Close, this), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					}
				}
			}
			else
			{
				canvas.displayTextManager.HideDisplayTexts();
			}
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if (!(canvas == null))
		{
			canvas.displayTextManager.HideDisplayTexts();
		}
	}
}
