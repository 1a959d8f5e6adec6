using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public class QuestItemManager : MonoBehaviour_ID_Network
{
    public const uint ManagerObjectIndex = uint.MaxValue - 3;

    private static List<QuestItem> questItems = new List<QuestItem>();

    private Dravelin_Network network;

    private void Awake()
    {
        ComponentManager<QuestItemManager>.Value = this;
        questItems = Resources.LoadAll<SO_QuestItem>("QuestItems").Select(so => new QuestItem(so, 0)).ToList();

        ObjectIndex = ManagerObjectIndex;
        NetworkIDManager.AddNetworkID(this, typeof(QuestItemManager));
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    protected override void OnDestroy()
    {
        NetworkIDManager.RemoveNetworkID(this, typeof(QuestItemManager));
    }

    #region Quest items
    public static QuestItem GetQuestItemFromType(QuestItemType questItemType)
    {
        return questItems.Find(q => q.SOQuestItem.questItemType == questItemType);
    }

    public static SO_QuestItem GetSOQuestItemFromType(QuestItemType questItemType)
    {
        QuestItem questItem = GetQuestItemFromType(questItemType);
        return questItem?.SOQuestItem;
    }

    public static bool HasQuestItem(QuestItemType questItemType, int amount)
    {
        QuestItem questItem = GetQuestItemFromType(questItemType);
        return questItem != null && questItem.itemCount >= amount;
    }

    public static void AddQuestItem(QuestItemType questItemType, int amount, bool shouldCurbCountWithMaxCounts = true)
    {
        QuestItem questItem = GetQuestItemFromType(questItemType);
        if (questItem == null)
        {
            return;
        }

        int newCount = System.Math.Max(0, questItem.itemCount + amount);
        questItem.itemCount = shouldCurbCountWithMaxCounts ? System.Math.Min(newCount, questItem.SOQuestItem.maxCount) : newCount;
    }

    public static void ClearAllQuestItems()
    {
        foreach (QuestItem questItem in questItems)
        {
            questItem.itemCount = 0;
        }
    }

    public static void LogAllQuestItems()
    {
        foreach (QuestItem questItem in questItems)
        {
            Debug.Log("QuestItem " + questItem.SOQuestItem.questItemType + " = " + questItem.itemCount);
        }
    }

    public void RestoreQuestItems(QuestItemType[] types, int[] counts)
    {
        for (int i = 0; i < types.Length; i++)
        {
            QuestItem questItem = GetQuestItemFromType(types[i]);
            if (questItem != null)
            {
                questItem.itemCount = counts[i];
            }
        }
    }
    #endregion

    #region Network
    public void AddQuestItemsNetworked(bool addItemToInventory, params QuestItem[] items)
    {
        foreach (QuestItem item in addItemToInventory ? items : new QuestItem[0])
        {
            Inventory_ResearchTable.ShowNotification<Notification_QuestItem>("QuestItem")?.infoQue.Enqueue(new Notification_QuestItem_Info(item.SOQuestItem.displayName, item.itemCount, item.SOQuestItem.itemImage));
        }
        if (Dravelin_Network.IsHost)
        {
            if (addItemToInventory)
            {
                foreach (QuestItem item in items)
                {
                    AddQuestItem(item.SOQuestItem.questItemType, item.itemCount);
                }
            }

            SendModifiedQuestItemsMessage();
        }
        else
        {
            Message_QuestItems msg = new Message_QuestItems(Messages.QuestItemManager_AddItems, network.NetworkIDManager, ObjectIndex, items);
            msg.addItemToInventory = addItemToInventory;
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void SendModifiedQuestItemsMessage()
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        network.RPC(CreateQuestItemsMessage(), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    private Message_QuestItems CreateQuestItemsMessage()
    {
        return new Message_QuestItems(Messages.QuestItemManager_SetItems, network.NetworkIDManager, ObjectIndex, questItems.ToArray());
    }

    public override void Serialize_CreateFromIDManager(List<Message_NetworkBehaviour> msgs)
    {
        msgs.Add(CreateQuestItemsMessage());
    }

    public override RGD Serialize_Save()
    {
        return new RGD_QuestItemManager(questItems.Select(q => q.SOQuestItem.questItemType).ToArray(), questItems.Select(q => q.itemCount).ToArray());
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Message_QuestItems itemsMsg = msg as Message_QuestItems;
        switch (msg.Type)
        {
            case Messages.QuestItemManager_AddItems:
                if (Dravelin_Network.IsHost && itemsMsg.addItemToInventory)
                {
                    for (int i = 0; i < itemsMsg.itemTypes.Length; i++)
                    {
                        AddQuestItem((QuestItemType)itemsMsg.itemTypes[i], itemsMsg.itemCounts[i]);
                    }
                    SendModifiedQuestItemsMessage();
                }
                return false;

            case Messages.QuestItemManager_SetItems:
                RestoreQuestItems(itemsMsg.QuestItemTypes, itemsMsg.itemCounts);
                return false;
        }

        return base.Deserialize(msg, remoteID);
    }
    #endregion
}
