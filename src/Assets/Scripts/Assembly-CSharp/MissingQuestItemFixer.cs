/*
 * On the host, a few seconds after the world arrives, walks every landmark's quest events and tops
 * up quest item counts that the events' states imply the player should hold. An event already past
 * state zero counts its inventory yields as collected: if such an item's count is zero while
 * another event under the same landmark is still in state zero and requires that item, the yield
 * is added back. An event still in state zero whose requirement is unmet is credited one item per
 * matching pickup already deactivated, minus what is held. All additions go through the quest item
 * manager with max-count curbing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissingQuestItemFixer : MonoBehaviour
{
	private void Start()
	{
		if (Dravelin_Network.IsHost)
		{
			// Subscribes only if this peer is host at Start; removing the handler in OnDestroy has
			// no effect when it was never added.
			Dravelin_Network.OnWorldReceivedLate += new Action(OnWorldRecievedLate);
		}
	}

	private void OnDestroy()
	{
		Dravelin_Network.OnWorldReceivedLate -= new Action(OnWorldRecievedLate);
	}

	private void OnWorldRecievedLate()
	{
		if (Dravelin_Network.IsHost)
		{
			// Delays the fix by five seconds; host status is checked again when the delayed call
			// runs.
			Invoke("FixLandmarks", 5f);
		}
	}

	private void FixLandmarks()
	{
		if (!Dravelin_Network.IsHost)
		{
			return;
		}
		List<Landmark> allLandmarks = WorldManager.AllLandmarks;
		if (allLandmarks == null)
		{
			return;
		}
		foreach (Landmark item in allLandmarks)
		{
			if (item == null)
			{
				continue;
			}
			// Inactive children are included, so events and pickups that are already hidden are
			// still examined.
			QuestEventBase[] componentsInChildren = item.GetComponentsInChildren<QuestEventBase>(includeInactive: true);
			QuestItemPickup[] componentsInChildren2 = item.GetComponentsInChildren<QuestItemPickup>(includeInactive: true);
			if (componentsInChildren != null)
			{
				QuestEventBase[] array = componentsInChildren;
				foreach (QuestEventBase questEventBase in array)
				{
					if (questEventBase == null)
					{
						continue;
					}
					if (questEventBase.CurrentObjectStateIndex > 0)
					{
						QuestInteractableComponent_Inventory component = questEventBase.GetComponent<QuestInteractableComponent_Inventory>();
						if (component == null)
						{
							continue;
						}
						QuestInteractable_ComponentData_Inventory[] dataComponents = component.dataComponents;
						foreach (QuestInteractable_ComponentData_Inventory questInteractable_ComponentData_Inventory in dataComponents)
						{
							if (questInteractable_ComponentData_Inventory == null || questInteractable_ComponentData_Inventory.questItemYield == null)
							{
								continue;
							}
							foreach (QuestItem item2 in questInteractable_ComponentData_Inventory.questItemYield)
							{
								if (item2 == null || item2.SOQuestItem == null)
								{
									continue;
								}
								// Looks up the player's current count for this item type; only a
								// count of exactly zero leads on to a restore.
								QuestItem questItemFromType = QuestItemManager.GetQuestItemFromType(item2.SOQuestItem.questItemType);
								if (questItemFromType == null || questItemFromType.itemCount != 0)
								{
									continue;
								}
								foreach (QuestEventBase questEventBase2 in componentsInChildren)
								{
									if (!(questEventBase2 == null) && questEventBase2.CurrentObjectStateIndex == 0 && questEventBase2.interactRequirement != null && questEventBase2.interactRequirement.Count != 0)
									{
										bool flag = false;
										for (int j = 0; j < questEventBase2.interactRequirement.Count; j++)
										{
											QuestEventBase.InteractRequirementItem interactRequirementItem = questEventBase2.interactRequirement[j];
											if (interactRequirementItem != null && !(interactRequirementItem.questItem == null) && interactRequirementItem.questItem.questItemType == questItemFromType.SOQuestItem.questItemType)
											{
												// The yield entry's full count is added once, and
												// the search for a requiring event stops.
												QuestItemManager.AddQuestItem(item2.SOQuestItem.questItemType, item2.itemCount, shouldCurbCountWithMaxCounts: true);
												flag = true;
												break;
											}
										}
										if (flag)
										{
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						if (questEventBase.CurrentObjectStateIndex != 0 || questEventBase.interactRequirement == null || questEventBase.interactRequirement.Count == 0)
						{
							continue;
						}
						for (int l = 0; l < questEventBase.interactRequirement.Count; l++)
						{
							QuestEventBase.InteractRequirementItem interactRequirementItem2 = questEventBase.interactRequirement[l];
							// Tangaroa_Tape requirements are never topped up here.
							if (interactRequirementItem2 == null || interactRequirementItem2.questItem == null || interactRequirementItem2.questItem.questItemType == QuestItemType.Tangaroa_Tape)
							{
								continue;
							}
							QuestItem questItemFromType2 = QuestItemManager.GetQuestItemFromType(interactRequirementItem2.questItem.questItemType);
							if (questItemFromType2 == null || questItemFromType2.itemCount >= interactRequirementItem2.amount)
							{
								continue;
							}
							int num = 0;
							if (componentsInChildren2 != null)
							{
								foreach (QuestItemPickup questItemPickup in componentsInChildren2)
								{
									// Only pickups whose object is inactive are counted, since
									// those are the ones treated as already collected.
									if (!(questItemPickup == null) && questItemPickup.ContainsQuestItemInYield(interactRequirementItem2.questItem.questItemType) && !(questItemPickup.gameObject == null) && !questItemPickup.gameObject.activeSelf)
									{
										num++;
									}
								}
							}
							// Example: requirement 3, two matching pickups hidden and one held
							// gives 2 - 1 = 1 added; with two held the result is 0 and nothing is
							// added.
							int num2 = Mathf.Clamp(num - questItemFromType2.itemCount, 0, int.MaxValue);
							if (num2 > 0)
							{
								QuestItemManager.AddQuestItem(questItemFromType2.SOQuestItem.questItemType, num2, shouldCurbCountWithMaxCounts: true);
							}
						}
					}
				}
			}
			componentsInChildren = null;
			componentsInChildren2 = null;
		}
	}
}
