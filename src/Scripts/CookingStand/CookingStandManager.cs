/*
 * A per-player network behaviour that applies cooking stand actions and keeps peers in sync. A
 * static list of all placed stands lets messages resolve a stand by ObjectIndex, and the list is
 * cleared when the scene destroys all objects. Deserialize turns each message type into a call to
 * InsertItem, IncrementFuel, CollectItem or a slot's OnComplete, and the Create message restores
 * every stand from saved data. The action methods use the owning Network_Player to decide whether
 * inventory changes apply and to play the animation and sound. ForwardTime advances the timers of
 * burning stands in bulk.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Object = System.Object;

public class CookingStandManager : MonoBehaviour_Network, SceneEventInterface
{
    /// <summary>
    /// Static, so it is shared by every manager instance; it is filled by
    /// CookingStand.OnFinishedPlacement.
    /// </summary>
    public static List<CookingStand> allCookingStands = new List<CookingStand>();

    /// <summary>
    /// The owning player, looked up again in each action method if it is still unset.
    /// </summary>
    private Network_Player playerNetwork;

    [SerializeField][FMODUnity.EventRef]
    private string eventRef_pourWater;

    [FMODUnity.EventRef]
    [SerializeField]
    private string eventRef_fillWater;

    #region MonoBehvaiour

    private void Start()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    #endregion

    /// <summary>
    /// Empties the stand list when all objects are destroyed, so later lookups cannot return
    /// removed stands.
    /// </summary>
    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        switch (sceneEvent)
        {
            case (SceneEvent.OnRequestDestroyAllObjects):
                allCookingStands.Clear();
                break;
        }
    }

    /// <summary>
    /// For each burning stand, the skip is capped at the fuel's remaining seconds. Each uncooked
    /// slot gets that full amount, and the fuel is advanced only as far as the longest remaining
    /// cook. For example, with 600 requested, 300 seconds of fuel and slots needing 120 and 40,
    /// each slot gets +300 and the fuel gets +120. Slots are not completed here; UpdateSlot does
    /// that on the next frame.
    /// </summary>
    public void ForwardTime(float secondsToForward)
    {
        foreach (var stand in allCookingStands)
        {
            //only forward standing and the cookingslots of a burning fire
            if (stand.fuel.IsBurning())
            {
                //the number of seconds left in this fuel
                float fuelBurnSecLeft = stand.fuel.GetBurnSecondsLeft();
                //the amount of time we want to forward for this fueltype
                //anymore than the burnsecondsleft is futile and would just waste processing power
                float timeToForward = Mathf.Clamp(secondsToForward, 0, fuelBurnSecLeft);

                //we keep track of the item with the longest cooking remaining
                //we stop incrementing the timer after this point because it is wasteful
                //eg if the longest item needs 30 minutes to cook, expect to only forward 30 minutes, otherwise its wasteful!
                float maxCookingTimeSec = 0;
                foreach (CookingSlot slot in stand.cookingSlots)
                {
                    if (slot.IsBusy && !slot.IsComplete)
                    {
                        // The remaining time is read before the slot's timer is increased, so it
                        // is measured from before the skip.
                        if (slot.CookingTimeLeft >= maxCookingTimeSec)
                        {
                            maxCookingTimeSec = slot.CookingTimeLeft;
                        }
                        slot.IncrementTimer(timeToForward);
                    }
                }

                //determine if we need to forward full amount, or until the fuel is expected to run out
                //also determine if we might have had too much fuel for the burning items, in essense this will basically reset this element
                float realForwardSec = (timeToForward < maxCookingTimeSec ? timeToForward : maxCookingTimeSec);
                stand.fuel.IncrementTimer(realForwardSec);
            }
        }
    }

    /// <summary>
    /// Rejects any missing argument. The stand removes the held item only if the owning player is
    /// local, and salt water also plays a pouring sound. The method returns true even when no
    /// owning player is found.
    /// </summary>
    public bool InsertItem(Item_Base itemToInsert, CookingSlot[] emptySlots, CookingStand stand)
    {
        if (itemToInsert == null || emptySlots == null || stand == null)
        {
            return false;
        }
        if (playerNetwork == null)
        {
            playerNetwork = this.GetComponentInParent<Network_Player>();
        }
        if (playerNetwork != null)
        {
            stand.InsertItem(itemToInsert, emptySlots, playerNetwork.IsLocalPlayer);
            playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_Plant, autoCancel: true);

            if (itemToInsert.settings_consumeable.FoodType == FoodType.SaltWater)
            {
                FMODUnity.RuntimeManager.PlayOneShot(eventRef_pourWater, playerNetwork.transform.position);
            }
        }
        return true; 
    }

    /// <summary>
    /// Returns false for a missing stand or player, or when the stand refuses because its fuel is
    /// full; the place animation plays only on success.
    /// </summary>
    public bool IncrementFuel(CookingStand stand, int incrementAmount)
    {
        if(stand == null)
        {
            Debug.Log("NULL, could not increment fuel... stand is null");
            return false;
        }
        if(this.playerNetwork == null)
        {
            this.playerNetwork = GetComponentInParent<Network_Player>();
        }
        if(this.playerNetwork == null)
        {
            Debug.Log("NULL, could not increment fuel... playernetwork is null");
            return false;
        }

        if (stand.IncrementFuel(incrementAmount, this.playerNetwork.IsLocalPlayer))
        {
            this.playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_Plant, autoCancel: true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the grab animation on success, and the fill sound only for purifier stands.
    /// </summary>
    public bool CollectItem(CookingStand stand, CookingSlot slotToCollect)
    {
        if (this.playerNetwork == null)
        {
            this.playerNetwork = GetComponentInParent<Network_Player>();
        }

        if (stand.CollectItem(slotToCollect, this.playerNetwork.IsLocalPlayer))
        {
            this.playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_GrabItem);

            if(stand is CookingStand_Purifier)
            {
                FMODUnity.RuntimeManager.PlayOneShot(eventRef_fillWater, playerNetwork.transform.position);
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns the first stand with a matching ObjectIndex, or null.
    /// </summary>
    public CookingStand GetCookingStandByObjectIndex(uint objectIndex)
    {
        if (allCookingStands == null)
        {
            return null;
        }
        return allCookingStands.Find(s => s.ObjectIndex == objectIndex);
    }

    #region Serialization

    /// <summary>
    /// Queues a snapshot of every registered stand, which the receiver's Create case restores.
    /// </summary>
    public override void Serialize_Create()
    {
        AddMessage(new Message_CookingStand_Create(Messages.CookingStandManager_Create, this));
    }

    /// <summary>
    /// Returns true only when the message's action was applied.
    /// </summary>
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Messages type = msg.Type;
        switch (type)
        {
            case Messages.CookingStandManager_Create:
                Message_CookingStand_Create message = msg as Message_CookingStand_Create;
                if (message == null || message.rgdCookingStands == null)
                {
                    return false;
                }
                for (int i = 0; i < message.rgdCookingStands.Count; i++)
                {
                    RGD_CookingStand cs = message.rgdCookingStands[i];
                    if (cs != null)
                    {
                        CookingStand restoredStand = GetCookingStandByObjectIndex(cs.cookingStandObjectIndex);
                        cs.RestoreStand(restoredStand);
                    }
                }
                break;
            case Messages.CookingStandManager_InsertItem:
                Message_CookingStand_Insert insertMessage = msg as Message_CookingStand_Insert;
                Item_Base itemToInsert = ItemManager.GetItemByIndex(insertMessage.itemToInsertIndex);
                CookingStand stand = GetCookingStandByObjectIndex(insertMessage.cookingstandObjectIndex);
                if(stand != null)
                {
                    CookingSlot[] emptySlots = null;
                    // Null indexes mean a client request to the host, so the host chooses the
                    // slots itself; an empty array is logged as an error and inserts nothing.
                    if (insertMessage.emptySlotIndexes == null)
                    {
                        emptySlots = stand.GetCookingSlotsForItem(itemToInsert);
                    }
                    else if (insertMessage.emptySlotIndexes.Length > 0)
                    {
                        emptySlots = new CookingSlot[insertMessage.emptySlotIndexes.Length];
                        for (int i = 0; i < insertMessage.emptySlotIndexes.Length; i++)
                        {
                            int index = insertMessage.emptySlotIndexes[i];
                            // One out-of-range index discards the whole list, and InsertItem then
                            // returns false for the null array.
                            if (index >= 0 && index < stand.cookingSlots.Length)
                            {
                                emptySlots[i] = stand.cookingSlots[insertMessage.emptySlotIndexes[i]];
                            }
                            else
                            {
                                Debug.LogError("Could not insert item into cookingslot, cookingslotindex was out of range of cookingslot");
                                emptySlots = null;
                                break;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Could not insert item into cookingslot, cookingslotindex was out of range of cookingslot");
                    }

                    return InsertItem(itemToInsert, emptySlots, stand);

                }
        
                break;

            case Messages.CookingStandManager_SlotComplete:
                Message_CookingStand_SlotComplete slotCompleteMessage = msg as Message_CookingStand_SlotComplete;
                CookingStand completedStand = GetCookingStandByObjectIndex(slotCompleteMessage.cookingstandObjectIndex);
                // The index comes from the host's GetIndexOfCookingSlot, which can be -1, so the
                // range check covers that case.
                if (completedStand != null
                    && slotCompleteMessage.cookingSlotIndex >= 0
                    && slotCompleteMessage.cookingSlotIndex < completedStand.cookingSlots.Length)
                {
                    completedStand.cookingSlots[slotCompleteMessage.cookingSlotIndex].OnComplete();
                }
                break;
            case Messages.CookingStandManager_IncrementFuel:
                Message_CookingStand_IncrementFuel incrementFuelMessage = msg as Message_CookingStand_IncrementFuel;                
                // The host accepts only +1 from clients; -1 is sent only by the host, when its
                // fuel burns.
                if (Dravelin_Network.IsHost && incrementFuelMessage.incrementAmount != 1)
                {
                    return false;
                }
                return IncrementFuel(GetCookingStandByObjectIndex(incrementFuelMessage.cookingstandObjectIndex), incrementFuelMessage.incrementAmount);
            case Messages.CookingStandManager_CollectItem:
                Message_CookingStand_Collect collectMessage = msg as Message_CookingStand_Collect;                
                CookingStand cookingStand = GetCookingStandByObjectIndex(collectMessage.cookingstandObjectIndex);
                if (cookingStand != null
                    && collectMessage.slotToCollectIndex >= 0
                    && collectMessage.slotToCollectIndex < cookingStand.cookingSlots.Length)
                {
                    CookingSlot slotToCollect = cookingStand.cookingSlots[collectMessage.slotToCollectIndex];
                    if (slotToCollect != null
                        && (!Dravelin_Network.IsHost || (slotToCollect.IsBusy && slotToCollect.IsComplete)))
                    {                        
                        return CollectItem(cookingStand, slotToCollect);
                    }
                }                                                
                break;                
        }
        return false;
    }

    #endregion
}
