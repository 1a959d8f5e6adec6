/*
 * One item icon inside a cost box. On start it hooks pointer enter and exit on a child event
 * trigger, so the parent box's PointerEnterSub and PointerExitSub are called with this icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingUI_CostBox_Sub : MonoBehaviour
{
	public Image itemImage;

	public Image backgroundImage;

	[HideInInspector]
	public Item_Base item;

	protected virtual void Start()
	{
		EventTrigger componentInChildren = GetComponentInChildren<EventTrigger>();
		BuildingUI_CostBox costBox = GetComponentInParent<BuildingUI_CostBox>();
		// Without both a child trigger and a parent box, no hover events are wired.
		if (!(componentInChildren != null) || !(costBox != null))
		{
			return;
		}
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerEnter;
		entry.callback.AddListener(delegate
		{
			costBox.PointerEnterSub(this);
		});
		componentInChildren.triggers.Add(entry);
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerExit;
		entry.callback.AddListener(delegate
		{
			costBox.PointerExitSub(this);
		});
		componentInChildren.triggers.Add(entry);
	}
}
