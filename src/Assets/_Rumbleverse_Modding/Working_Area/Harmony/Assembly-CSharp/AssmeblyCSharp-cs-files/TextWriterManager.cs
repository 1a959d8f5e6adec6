using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class TextWriterManager : MonoBehaviour
{
	[SerializeField]
	private InputField inputField;

	private TextWriterObject currentTextWriter;

	private void Awake()
	{
		ComponentManager<TextWriterManager>.Value = this;
	}

	private void LateUpdate()
	{
		if (currentTextWriter != null && MyInput.GetButtonDown("Cancel"))
		{
			StopWriting(false);
		}
		else if (currentTextWriter != null && Input.GetKeyDown(KeyCode.Return))
		{
			Button_Done();
		}
	}

	public void StartWriting(TextWriterObject textWriter)
	{
		currentTextWriter = textWriter;
		inputField.text = textWriter.GetText();
	}

	public void Button_Done()
	{
		StopWriting(true);
	}

	private void StopWriting(bool applyText)
	{
		TextWriterObject textWriter = currentTextWriter;
		currentTextWriter = null;
		if (textWriter == null)
		{
			return;
		}
		if (applyText)
		{
			textWriter.SetTextNetworked(LimitText(inputField.text, textWriter));
		}
		Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
		Message_NetworkBehaviour_ID message = new Message_NetworkBehaviour_ID(Messages.Sign_EndEdit, network.NetworkIDManager, textWriter.ObjectIndex);
		if (Dravelin_Network.IsHost)
		{
			network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		textWriter.SetIsBeingEdited(false);
		ComponentManager<CanvasHelper>.Value.CloseMenu(MenuType.TextWriter);
	}

	private static string LimitText(string text, TextWriterObject textWriter)
	{
		List<string> lines = new List<string>(text.Split('\n'));
		if (lines.Count > textWriter.maxLineCount)
		{
			lines.RemoveRange(textWriter.maxLineCount, lines.Count - textWriter.maxLineCount);
		}
		for (int i = 0; i < lines.Count; i++)
		{
			if (lines[i].Length > textWriter.maxLineCharacterCount)
			{
				lines[i] = lines[i].Substring(0, textWriter.maxLineCharacterCount);
			}
		}
		return string.Join("\n", lines);
	}
}
