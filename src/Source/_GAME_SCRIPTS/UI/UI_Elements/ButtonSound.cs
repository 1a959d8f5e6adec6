/*
 * Plays UI sounds when the pointer hovers over or presses its object. On a press it picks the
 * normal or failure click sound from the sibling Button's interactable state. It plays an FMOD
 * one-shot instead of the default click when a unique click event is set.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
	[SerializeField]
	private bool forceHighlightSound;

	[SerializeField]
	[EventRef]
	private string eventRef_uniqueClickSound;

	private static SoundManager soundmanager;

	private Button button;

	private void Start()
	{
		// The sound manager is cached in a static field that every ButtonSound shares.
		if (soundmanager == null)
		{
			soundmanager = ComponentManager<SoundManager>.Value;
		}
		button = GetComponent<Button>();
	}

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		// forceHighlightSound plays the hover sound even with no Button or a disabled one.
		if (forceHighlightSound || (button != null && button.interactable))
		{
			PlayHighlightSound();
		}
	}

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{			
		// Without a Button, the object always counts as clickable.
		if (button == null)
		{
			PlayClickSound();
		} 
		else if (!button.interactable)
		{
			PlayClickFailSound();
		}
		else
		{
			PlayClickSound();
		}
	}

	public void PlayClickSound()
	{
		if (string.IsNullOrEmpty(eventRef_uniqueClickSound))
		{
			soundmanager.PlayUI_Click();
		}
		else
		{
			RuntimeManager.PlayOneShot(eventRef_uniqueClickSound);
		}
	}

	public void PlayClickFailSound()
	{
		soundmanager.PlayUI_Click_Fail();
	}

	public void PlayHighlightSound()
	{
		soundmanager.PlayUI_Highlight();
	}
}
