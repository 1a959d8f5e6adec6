using System;
using Steamworks;
using UnityEngine;

public class FillCounter : MonoBehaviour
{
    public Action OnIncrement;

    [SerializeField]
    private float maxAmount = 100f;

    private float currentAmount;

    public float CurrentAmount
    {
        get { return currentAmount; }
        set
        {
            currentAmount = Mathf.Clamp(value, 0f, maxAmount);
            OnIncrement?.Invoke();
        }
    }

    public float NormalizedAmount
    {
        get { return Mathf.Clamp01(currentAmount / maxAmount); }
    }

    public void IncrementNetworked(float amount)
    {
        if (!Dravelin_Network.IsHost || currentAmount >= maxAmount)
        {
            return;
        }
        CurrentAmount += amount;
        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        MonoBehaviour_ID_Network owner = GetComponentInParent<MonoBehaviour_ID_Network>();
        network.RPC(new Message_Network_Increment(Messages.Increment, network.NetworkIDManager, owner.ObjectIndex, amount), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public bool OnCounterModified(Message_Network_Increment message)
    {
        CurrentAmount += message.amount;
        return false;
    }
}
