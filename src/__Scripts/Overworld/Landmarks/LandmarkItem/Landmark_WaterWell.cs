/*
 * Drives a well's water from a networked fill counter. Each increment sets every fill container to
 * the counter's normalized amount and turns off the water collision collider at 1 or more. It also
 * enables the in-water pickup collider above 0.8. Increment messages from the network go to the
 * counter, and the subscription is removed on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class Landmark_WaterWell : MonoBehaviour_ID_Network
{
    [SerializeField]
    Collider waterCollisionCollider;
    public FillCounter fillCounter;
    public List<FillContainerComponent> fillContainers;
    public Collider pickupInWaterCollider;

    void Start()
    {
        fillCounter.OnIncrement += UpdateContainerFill;
        UpdateContainerFill();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        fillCounter.OnIncrement -= UpdateContainerFill;
    }

    void UpdateContainerFill()
    {
        if (fillContainers != null && fillContainers.ContainsItems())
        {
            // The flag depends only on the counter. At an amount of 1 or more the collision
            // collider's object is turned off; below 1 it is turned on.
            bool normalWaterActive = false;

            foreach (var fill in fillContainers)
            {
                if (!normalWaterActive)
                {
                    if (fillCounter.NormalizedAmount >= 1f)
                    {
                        normalWaterActive = true;
                    }
                }

                fill.SetNormalizedValue(fillCounter.NormalizedAmount, false);
            }

			waterCollisionCollider.gameObject.SetActiveSafe(!normalWaterActive);
        

            HandleIfPickupInWaterShouldBeEnabled();
        }
    }

    public void HandleIfPickupInWaterShouldBeEnabled()
    {
        // This only ever turns the collider on: a later drop to 0.8 or below leaves it enabled.
        if (fillCounter.NormalizedAmount > 0.80f)
        {
            pickupInWaterCollider.enabled = true;
        }
    }

    #region Networking
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.Increment:
                {
                    if (msg is Message_Network_Increment m)
                    {
                        return fillCounter.OnCounterModified(m);
                    }
                    break;
                }
        }

        return base.Deserialize(msg, remoteID);
    }
    #endregion
}
