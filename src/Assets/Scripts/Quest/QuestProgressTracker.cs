using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

public class QuestProgressTracker : MonoBehaviour_ID_Network
{
    public const uint TrackerObjectIndex = uint.MaxValue - 2;

    private static List<Quest> quests = new List<Quest>();

    private void Awake()
    {
        ComponentManager<QuestProgressTracker>.Value = this;
        quests = Enum.GetValues(typeof(QuestType)).Cast<QuestType>().Where(t => t != QuestType.None).Select(t => new Quest(t)).ToList();

        ObjectIndex = TrackerObjectIndex;
        NetworkIDManager.AddNetworkID(this, typeof(QuestProgressTracker));
    }

    protected override void OnDestroy()
    {
        NetworkIDManager.RemoveNetworkID(this, typeof(QuestProgressTracker));
    }

    public static Quest GetQuestByType(QuestType questType)
    {
        return quests.Find(q => q.questType == questType);
    }

    public static Quest GetQuestByName(string questName)
    {
        return quests.Find(q => q.questType.ToString().Equals(questName, StringComparison.OrdinalIgnoreCase));
    }

    public static bool HasFinishedQuest(QuestType questType)
    {
        Quest quest = GetQuestByType(questType);
        return quest != null && quest.isQuestComplete;
    }

    public static void FinishQuestRPC(QuestType questType)
    {
        if (HasFinishedQuest(questType))
        {
            return;
        }

        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        Message_QuestProgress msg = new Message_QuestProgress(Messages.QuestProgress_Finish, network.NetworkIDManager, TrackerObjectIndex, questType);

        if (Dravelin_Network.IsHost)
        {
            GetQuestByType(questType)?.CompleteQuest();
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void RestoreFinishedQuests(QuestType[] finishedQuests)
    {
        foreach (QuestType questType in finishedQuests)
        {
            GetQuestByType(questType)?.CompleteQuest();
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_QuestProgressTracker(quests.Where(q => q.isQuestComplete).Select(q => q.questType).ToArray());
    }

    public override void Serialize_CreateFromIDManager(List<Message_NetworkBehaviour> msgs)
    {
        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        foreach (Quest quest in quests)
        {
            if (quest.isQuestComplete)
            {
                msgs.Add(new Message_QuestProgress(Messages.QuestProgress_Finish, network.NetworkIDManager, ObjectIndex, quest.questType));
            }
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        if (msg.Type == Messages.QuestProgress_Finish && msg is Message_QuestProgress progressMsg)
        {
            if (HasFinishedQuest(progressMsg.QuestType))
            {
                return false;
            }

            GetQuestByType(progressMsg.QuestType)?.CompleteQuest();
            if (Dravelin_Network.IsHost)
            {
                ComponentManager<Dravelin_Network>.Value.RPC(progressMsg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            return false;
        }

        return base.Deserialize(msg, remoteID);
    }
}
