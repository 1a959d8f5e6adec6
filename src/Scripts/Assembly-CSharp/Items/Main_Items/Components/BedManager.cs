using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AzureSky;

public class BedManager : MonoBehaviour_Network
{
    public static List<Bed> allBeds = new List<Bed>();

    [Tooltip("Hour of the day from which the players can sleep through the night")]
    public float canSleepAfterTime = 20f;
    [Tooltip("Hour of the day the players wake up at")]
    public float wakeUpTime = 6f;

    private Dravelin_Network network;
    private AzureSkyController skyController;

    private void Awake()
    {
        ComponentManager<BedManager>.Value = this;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        if (Dravelin_Network.IsHost && GameManager.IsInNewGame)
        {
            NetworkUpdateManager.SetIndexForBehaviour(this);
            NetworkUpdateManager.AddBehaviour(this);
        }
    }

    private void Update()
    {
        if (!Dravelin_Network.IsHost || network.remoteUsers.Count == 0)
        {
            return;
        }
        if (skyController == null)
        {
            skyController = ComponentManager<AzureSkyController>.Value;
            if (skyController == null)
            {
                return;
            }
        }

        float hour = skyController.timeOfDay.hour;
        bool isNight = hour >= canSleepAfterTime || hour < wakeUpTime;
        if (!isNight)
        {
            return;
        }
        foreach (Network_Player player in network.remoteUsers.Values)
        {
            if (!player.BedComponent.Sleeping)
            {
                return;
            }
        }
        if (hour >= canSleepAfterTime)
        {
            WorldManager.DayCounter++;
        }
        skyController.timeOfDay.hour = wakeUpTime;
    }

    public override void Serialize_Create()
    {
        AddMessage(new Message_NetworkBehaviour(Messages.CreateBedManager, this));
    }

    public static Bed GetBedFromIndex(uint bedObjectIndex)
    {
        return allBeds.Find(bed => bed.ObjectIndex == bedObjectIndex);
    }

    public static Bed FindClosestBedToPlayer(Network_Player player)
    {
        Bed closest = null;
        float closestDistance = float.MaxValue;
        foreach (Bed bed in allBeds)
        {
            float distance = Vector3.Distance(bed.transform.position, player.transform.position);
            if (!bed.Busy && distance < closestDistance)
            {
                closest = bed;
                closestDistance = distance;
            }
        }
        return closest;
    }
}
