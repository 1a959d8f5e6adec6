using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;

public class QuestEventBase : MonoBehaviour_ID_Network
{
    [Serializable]
    public class InteractRequirementItem
    {
        public SO_QuestItem questItem;
        public Item_Base inventoryItem;
        public int amount = 1;

        public bool IsQuestItem => questItem != null;
    }

    public Action<int, bool, Network_Player, bool> OnInteract;
    public List<InteractRequirementItem> interactRequirement = new List<InteractRequirementItem>();

    [SerializeField] private GameObject[] objectStates = new GameObject[0];
    [SerializeField] private QuestType questToFinishAtMaxState = QuestType.None;
    [SerializeField] private UnityEvent onInteractSuccess = new UnityEvent();

    private int currentObjectStateIndex;
    protected Dravelin_Network network;

    public int CurrentObjectStateIndex => currentObjectStateIndex;
    public int MaxStateIndex => System.Math.Max(1, objectStates.Length - 1);
    public bool IsAtMaxStateIndex => currentObjectStateIndex >= MaxStateIndex;

    protected virtual void Awake()
    {
        SetObjectState(currentObjectStateIndex);
    }

    protected virtual void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    public void SetObjectState(int stateIndex)
    {
        currentObjectStateIndex = Mathf.Clamp(stateIndex, 0, MaxStateIndex);

        for (int i = 0; i < objectStates.Length; i++)
        {
            objectStates[i].SetActiveSafe(i == currentObjectStateIndex);
        }
    }

    public void RestoreObjectState(int stateIndex)
    {
        SetObjectState(stateIndex);
        OnInteract?.Invoke(currentObjectStateIndex, true, null, true);
    }

    public void ResetFromCheat()
    {
        RestoreObjectState(0);
    }

    public bool HasInteractRequirements(Network_Player player)
    {
        foreach (InteractRequirementItem requirement in interactRequirement)
        {
            if (requirement.IsQuestItem && !QuestItemManager.HasQuestItem(requirement.questItem.questItemType, requirement.amount))
            {
                return false;
            }
            if (requirement.inventoryItem != null && player != null && player.IsLocalPlayer && player.Inventory.GetItemCount(requirement.inventoryItem) < requirement.amount)
            {
                return false;
            }
        }

        return true;
    }

    public void SendOnInteractNetwork(Network_Player player = null, bool forceSuccess = false)
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        CSteamID steamID = player != null ? player.steamID : new CSteamID(0);
        Message_QuestInteract msg = new Message_QuestInteract(Messages.QuestEvent_Interact, network.NetworkIDManager, ObjectIndex, steamID, forceSuccess);

        if (Dravelin_Network.IsHost)
        {
            HandleInteractAsHost(msg, player);
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else if (forceSuccess || HasInteractRequirements(player))
        {
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    private void HandleInteractAsHost(Message_QuestInteract msg, Network_Player player)
    {
        msg.success = !IsAtMaxStateIndex && (msg.forceSuccess || HasInteractRequirements(player));

        if (msg.success)
        {
            foreach (InteractRequirementItem requirement in interactRequirement)
            {
                if (requirement.IsQuestItem)
                {
                    QuestItemManager.AddQuestItem(requirement.questItem.questItemType, -requirement.amount, false);
                }
            }

            if (interactRequirement.Exists(r => r.IsQuestItem))
            {
                ComponentManager<QuestItemManager>.Value.SendModifiedQuestItemsMessage();
            }
        }

        msg.stateIndex = msg.success ? currentObjectStateIndex + 1 : currentObjectStateIndex;
        ApplyInteract(msg.stateIndex, player, msg.success);
    }

    private void ApplyInteract(int stateIndex, Network_Player player, bool success)
    {
        if (success)
        {
            SetObjectState(stateIndex);

            if (player != null && player.IsLocalPlayer)
            {
                foreach (InteractRequirementItem requirement in interactRequirement)
                {
                    if (requirement.inventoryItem != null)
                    {
                        player.Inventory.RemoveItem(requirement.inventoryItem.UniqueName, requirement.amount);
                    }
                }
            }

            if (Dravelin_Network.IsHost && IsAtMaxStateIndex && questToFinishAtMaxState != QuestType.None)
            {
                QuestProgressTracker.FinishQuestRPC(questToFinishAtMaxState);
            }

            onInteractSuccess.Invoke();
        }

        OnInteract?.Invoke(currentObjectStateIndex, false, player, success);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        if (msg.Type == Messages.QuestEvent_Interact && msg is Message_QuestInteract interactMsg)
        {
            Network_Player player = network.GetPlayerFromID(interactMsg.SteamID);

            if (Dravelin_Network.IsHost)
            {
                HandleInteractAsHost(interactMsg, player);
                network.RPC(interactMsg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                ApplyInteract(interactMsg.stateIndex, player, interactMsg.success);
            }
            return false;
        }

        return base.Deserialize(msg, remoteID);
    }
}
