/*
 * Tracks one cooking position on a stand: the item placed on it, a cook timer advanced each frame
 * or in bulk, and the raw or cooked model shown for that item. An item that needs several
 * positions is started on the first slot of the array. That main slot keeps the whole array in
 * activeCookingSlots, and each other slot gets the same item and points back to it through
 * connectedSlot. Completion, from UpdateSlot or ForceSetTimer, marks the main slot done, turns on
 * its colliders and cooked model, and cascades to the other slots. ResetSlot cascades the same way
 * to empty them. Colliders are on only while a slot is complete, which is when the stand's item
 * raycast can find it for pickup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CookingSlot : MonoBehaviour
{
    /// <summary>
    /// Raised with the slot whose cooking just finished, after its state has been switched to
    /// complete.
    /// </summary>
    public delegate void OnCookingSlotChanged(CookingSlot slot);
    /// <summary>
    /// Non-null only on a main slot while it is cooking: index 0 is this slot and the rest are the
    /// extra slots it occupies. UpdateSlot and ForceSetTimer do nothing without it, so helper slots
    /// never finish on their own timer.
    /// </summary>
    public CookingSlot[] activeCookingSlots;
    /// <summary>
    /// Set on helper slots to the main slot they serve, which makes them count as busy and lets a
    /// pickup reset the whole group through the main slot.
    /// </summary>
    public CookingSlot connectedSlot;
    public event OnCookingSlotChanged OnChangeEvent;

    private Item_Base currentItem;
    private Boolean complete;
    /// <summary>
    /// Seconds cooked so far, compared against the item's CookingTime scaled by cookTimeMultiplier.
    /// </summary>
    private float cookTimer;

    [SerializeField]
    private List<CookItemConnection> itemConnections = new List<CookItemConnection>();
    [SerializeField]
    private float cookTimeMultiplier = 1;

    /// <summary>
    /// Cached in Awake; SetColliderState iterates this array, so it must be filled before the first
    /// toggle.
    /// </summary>
    private Collider[] colliders;

    public bool IsComplete
    {
        get
        {
            return complete;
        }
    }


    public bool IsBusy
    {
        get
        {
            return currentItem != null || FakeSlot;
        }
    }

    public bool FakeSlot
    {
        get
        {
            return connectedSlot != null;
        }
    }

    public float CookTimer
    {
        get
        {
            return cookTimer;
        }
    }

    public Item_Base CurrentItem
    {
        get
        {
            return currentItem;
        }
    }

    /// <summary>
    /// Uses the item's unscaled CookingTime and needs an item present; for example, 30 - 12 = 18
    /// seconds left.
    /// </summary>
    public float CookingTimeLeft
    {
        get { return CurrentItem.settings_cookable.CookingTime - this.CookTimer; }
    }

    /// <summary>
    /// Clears any array set in the inspector, hides every model and turns the colliders off, so
    /// each slot starts idle and cannot be hit.
    /// </summary>
    private void Awake()
    {
        this.colliders = this.GetComponents<Collider>();
        this.SetColliderState(false);
        this.DisableItems();
        this.activeCookingSlots = null;
    }

    /// <summary>
    /// Editor callback that labels each connection with its item's UniqueName so the list entries
    /// are readable in the inspector.
    /// </summary>
    private void OnValidate()
    {
        foreach (CookItemConnection itemConnection in itemConnections)
        {
            if (itemConnection.cookableItem != null)
            {
                itemConnection.name = itemConnection.cookableItem.UniqueName;
            }
            else
            {
                itemConnection.name = "No cookable attached";
            }
        }
    }


    /// <summary>
    /// Called by the stand on the host each frame while the fire burns. Only a main slot with
    /// activeCookingSlots set advances its timer.
    /// </summary>
    public void UpdateSlot()
    {
        //this slot is occupied and not completed
        if (IsBusy && !IsComplete && activeCookingSlots != null)
        {
            //increment timer with deltatime
            cookTimer = cookTimer + Time.deltaTime;

            //check if timer reached the end
            if (cookTimer >= currentItem.settings_cookable.CookingTime * cookTimeMultiplier) //currentItem can never be null if isbusy && !iscomplete
            {
                // Completes before raising the event because the stand's handler only sends a
                // network message when IsComplete is already true.
                this.OnComplete();
                if(this.OnChangeEvent != null)
                    this.OnChangeEvent.Invoke(this);
            }
        }
    }


    /// <summary>
    /// Returns whether the cookableItem can be cooked in this cookingslot
    /// </summary>
    public bool CanCookItem(Item_Base itemToCheck)
    {
        // Matches by UniqueIndex, so the slot accepts an item only if one of its connections is
        // configured for it.
        foreach (CookItemConnection itemConnection in itemConnections)
        {
            if (itemConnection.cookableItem.UniqueIndex == itemToCheck.UniqueIndex)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Cooks the item, size of array determines how many slots it takes up
    /// </summary>
    public void StartCooking(Item_Base cookableItem, CookingSlot[] emptySlots)
    {
        // The caller passes this slot as element 0 (InsertItem uses emptySlots[0]). The timer is
        // not reset here; it is zeroed by ResetSlot.
        this.activeCookingSlots = emptySlots;
        this.currentItem = cookableItem;
        this.EnableRawItem(cookableItem);

        //start with 1 because this cookingslot is at index 0. --> set the other slots
        for (int i = 1; i < this.activeCookingSlots.Length; i++)
        {
            CookingSlot slotObj = this.activeCookingSlots[i];
            // Skips this slot if it appears again in the array, so the main slot never points to
            // itself.
            if (slotObj != this)
            {
                // Helpers get the item so they read as busy, but no activeCookingSlots and no raw
                // model; only the main slot shows the food.
                slotObj.currentItem = cookableItem;
                slotObj.connectedSlot = this;
            }
        }
    }

    /// <summary>
    /// On a main slot, each helper is reset first and then the array is dropped. Helpers have no
    /// array, so the recursion goes only one level deep.
    /// </summary>
    public void ResetSlot()
    {
        if (activeCookingSlots != null)
        {
            for (int i = 1; i < this.activeCookingSlots.Length; i++)
            {
                this.activeCookingSlots[i].ResetSlot();
            }

            this.activeCookingSlots = null;
        }

        this.connectedSlot = null;

        this.complete = false;
        this.currentItem = null;       
        this.cookTimer = 0;

        this.SetColliderState(false);
        this.DisableItems();
    }

    /// <summary>
    /// Sets the timer directly and completes at once if it is already past the scaled cooking time,
    /// raising the same event as UpdateSlot.
    /// </summary>
    public void ForceSetTimer(float newTimerValue)
    {
        this.cookTimer = newTimerValue;
        if(this.currentItem != null
            && this.activeCookingSlots != null
            && this.CookTimer >= this.currentItem.settings_cookable.CookingTime * cookTimeMultiplier)
        {
            this.OnComplete();
            if (this.OnChangeEvent != null)
                this.OnChangeEvent.Invoke(this);
        }
        
    }

    /// <summary>
    /// Adds time without checking for completion; the next UpdateSlot on the host sees the timer
    /// past the threshold and completes the slot.
    /// </summary>
    public void IncrementTimer(float amount)
    {
        this.cookTimer += amount;
    }


    /// <summary>
    /// Matches the connection by reference and stops at the first match; other connections keep
    /// their current visibility.
    /// </summary>
    public void EnableRawItem(Item_Base cookableItem)
    {
        foreach (CookItemConnection itemConnection in itemConnections)
        {
            if (itemConnection.cookableItem == cookableItem)
            {
                itemConnection.SetRawState(true);
                itemConnection.SetCookedState(false);
                break;
            }
        }
    }

    public void EnableCookedItem(Item_Base cookableItem)
    {
        foreach (CookItemConnection itemConnection in itemConnections)
        {
            if (itemConnection.cookableItem == cookableItem)
            {                
                itemConnection.SetRawState(false);
                itemConnection.SetCookedState(true);
                break;
            }
        }
    }


    /// <summary>
    /// Runs on the host when cooking ends, on clients when a SlotComplete message arrives, and on
    /// helpers through the cascade. Helpers have no array, so they only mark themselves complete
    /// and enable their colliders.
    /// </summary>
    public void OnComplete()
    {
        this.complete = true;
        
        this.SetColliderState(true);

        if(this.activeCookingSlots != null)
        {
            this.EnableCookedItem(this.currentItem);

            for (int i = 1; i < this.activeCookingSlots.Length; i++)
            {
                this.activeCookingSlots[i].OnComplete();
            }
        }
    }

    /// <summary>
    /// Disables all the cookable items
    /// </summary>
    private void DisableItems()
    {
        foreach (CookItemConnection itemConnection in itemConnections)
        {
            itemConnection.SetRawState(false);
            itemConnection.SetCookedState(false);
        }
    }

        
    /// <summary>
    /// Relies on the colliders cached in Awake.
    /// </summary>
    private void SetColliderState(Boolean enabled)
    {
        foreach (var collider in colliders)
        {
            collider.enabled = enabled;
        }
    }
}

/// <summary>
/// Pairs a cookable item with the models shown while it is raw and when it is cooked. Either model
/// may be left empty, and the setters then do nothing.
/// </summary>
[Serializable]
public class CookItemConnection
{
    [HideInInspector]
    public string name; //just for inspector otherwise unnecessary
    public Item_Base cookableItem;
    public GameObject rawItem;
    public GameObject cookedItem;

    public void SetRawState(Boolean state)
    {
        if (rawItem != null)
        {
            rawItem.SetActive(state);
        }
    }

    public void SetCookedState(Boolean state)
    {
        if (cookedItem != null)
        {
            cookedItem.SetActive(state);
        }
    }
}
