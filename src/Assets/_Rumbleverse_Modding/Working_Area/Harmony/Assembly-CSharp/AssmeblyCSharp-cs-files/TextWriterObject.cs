/*
 * A networked text sign shown through a TextMeshPro label. Its text is cleared in Awake, and it
 * registers with NetworkIDManager once Initialize gives it an ObjectIndex. On the host an edit is
 * applied locally and sent to the peers; on a client it is sent to the host as a Sign_OnEdit
 * message. Incoming Sign_OnEdit messages reach OnEditText through Deserialize, which sets the text
 * and clears the editing flag.
 */
using System;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TextWriterObject : MonoBehaviour_ID_Network
{
	public int maxLineCount = 1;

	public int maxLineCharacterCount = 10;

	[HideInInspector]
	public CanvasHelper canvas;

	[HideInInspector]
	public TextWriterManager textWriterMenu;

	[SerializeField]
	private TextMeshPro textMesh;

	[SerializeField]
	public bool modifyTextOnPlacement = true;

	[HideInInspector]
	public bool isBeingEdited;

	[HideInInspector]
	public bool hasBeenInitialized;

	protected void Awake()
	{
		SetText(string.Empty, playSound: false);
	}

	protected virtual void Start()
	{
		SetComponents();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this, typeof(TextWriterObject));
	}

	/// <summary>
	/// Takes the ObjectIndex of another ID object, then registers under the TextWriterObject type
	/// so network messages can find this sign. OnDestroy removes the registration.
	/// </summary>
	public void Initialize(MonoBehaviour_ID id)
	{
		ObjectIndex = id.ObjectIndex;
		NetworkIDManager.AddNetworkID(this, typeof(TextWriterObject));
	}

	public void SetComponents()
	{
		canvas = ComponentManager<CanvasHelper>.Value;
		textWriterMenu = ComponentManager<TextWriterManager>.Value;
		hasBeenInitialized = true;
	}

	public bool OnEditText(string p_value)
	{
		SetText(p_value);
		SetIsBeingEdited(p_value: false);
		return true;
	}

	public bool GetIsBeingEdited()
	{
		return isBeingEdited;
	}

	public void SetIsBeingEdited(bool p_value)
	{
		isBeingEdited = p_value;
	}

	public void SetText(string text, bool playSound = true)
	{
		textMesh.text = text;
	}

	public void SetTextNetworked(string text)
	{
		Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
		Message_OnEditText p_msg = new Message_OnEditText(Messages.Sign_OnEdit, ComponentManager<NetworkIDManager>.Value, text, ObjectIndex);
		// The host sets the text itself and sends it reliably to the other peers. A client only
		// sends it to the host and leaves its own label unchanged here.
		if (Dravelin_Network.IsHost)
		{
			SetText(text);
			network.RPC(p_msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, p_msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public string GetText()
	{
		return textMesh.text;
	}

	public virtual void SendOnSignEdited(string p_newString)
	{
	}

	public override RGD Serialize_Save()
	{
		return new RGD_TextWriterObject(RGDType.ID_TextWriterObject, this);
	}

	/// <summary>
	/// Any message type other than Sign_OnEdit returns false.
	/// </summary>
	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Sign_OnEdit:
		{
			Message_OnEditText message_OnEditText = msg as Message_OnEditText;
			return OnEditText(message_OnEditText.newText);
		}
		default:
			return false;
		}
	}
}
