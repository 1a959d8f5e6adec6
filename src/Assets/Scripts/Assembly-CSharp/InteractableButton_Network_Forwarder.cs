public class InteractableButton_Network_Forwarder
{
	private InteractableButton_Networked[] buttons;

	public InteractableButton_Network_Forwarder(InteractableButton_Networked[] buttons)
	{
		this.buttons = buttons;
	}

	public void HandleMessage(Message_InteractableButtonPress message)
	{
		foreach (InteractableButton_Networked button in buttons)
		{
			if (button != null && button.buttonIndex == message.buttonIndex)
			{
				button.PlayButtonFeedback(message.success);
				if (message.success && button.OnButtonPressed != null)
				{
					button.OnButtonPressed();
				}
				return;
			}
		}
	}
}
