using UnityEngine;

[RequireComponent(typeof(QuestEventBase))]
public class QuestInteractableComponent_Inventory : MonoBehaviour
{
    public QuestInteractable_ComponentData_Inventory[] dataComponents = new QuestInteractable_ComponentData_Inventory[0];

    private void Awake()
    {
        GetComponent<QuestEventBase>().OnInteract += OnInteract;
    }

    private void OnInteract(int objectStateIndex, bool atStart, Network_Player player, bool success)
    {
        if (atStart || !success || !Dravelin_Network.IsHost)
        {
            return;
        }

        foreach (QuestInteractable_ComponentData_Inventory data in dataComponents)
        {
            if (data.objectStateIndex == objectStateIndex)
            {
                ComponentManager<QuestItemManager>.Value.AddQuestItemsNetworked(true, data.questItemYield.ToArray());
            }
        }
    }
}
