/*
 * Runs a networked vending machine where item buttons buy a product with required items and a
 * hatch button collects it. Button presses arrive as messages in Deserialize. The host re-checks
 * them through ButtonPress, which overwrites the success flag, and every peer then applies the
 * same outcome before the message goes to the button forwarder. latestPurchase is the shared
 * state: at most one purchase waits in the hatch, buying is refused while one waits, and
 * collecting clears it. Its button index is exposed for saving and read back by
 * RestoreVendingMachine.
 */
using UnityEngine;
using UnityEngine.AI;
using Steamworks;
using System;
using FMODUnity;

public class VendingMachine : MonoBehaviour_ID_Network
{
    /// <summary>
    /// Distance from the machine within which the local player sees the canvas.
    /// </summary>
    [SerializeField] private float hideCanvasDistance = 10f;
    public InteractableButton_Networked hatchButton;
    [SerializeField] private Animator animator;

    /// <summary>
    /// Each element pairs a networked button with its price and the item it gives; elements are
    /// found by their buttonIndex.
    /// </summary>
    [SerializeField] private VendingMachine_Element[] vendingElements;
    [SerializeField] private TimerEventer checkPlayerDistanceTimer;
    [SerializeField] private GameObject canvasParent;

    /// <summary>
    /// Pending purchase waiting in the hatch, or null when the hatch is empty.
    /// </summary>
    private VendingMachine_Element latestPurchase;
    private InteractableButton_Network_Forwarder buttonForwarder;

    private Dravelin_Network network;
    private QuestItemManager questItemManager;

    /// <summary>
    /// Returns -1 when nothing is pending, the same value RestoreVendingMachine treats as no
    /// purchase.
    /// </summary>
    public int LatestPurchaseButtonIndex => latestPurchase == null ? -1 : latestPurchase.networked_button.buttonIndex;

    private void FindElements()
    {
        // Includes inactive children, so hidden buttons are also found.
        vendingElements = GetComponentsInChildren<VendingMachine_Element>(true);
    }

    private void Awake()
    {
        InteractableButton_Networked[] buttonsInChildren = GetComponentsInChildren<InteractableButton_Networked>(true);
        // The forwarder is built from every networked button under the machine, active or not, and
        // gets each press message at the end of Deserialize.
        buttonForwarder = new InteractableButton_Network_Forwarder(buttonsInChildren);
    }

    protected virtual void Start()
    {
        questItemManager = ComponentManager<QuestItemManager>.Value;
        network = ComponentManager<Dravelin_Network>.Value;
    }

    private void Update()
    {
        // The distance check runs only when the timer fires, not every frame.
        if (checkPlayerDistanceTimer.DoUpdate(Time.deltaTime))
        {
            canvasParent.SetActiveSafe(Helper.LocalPlayerIsWithinDistance(transform.position, hideCanvasDistance));
        }
    }

    private void AddTokensToAnimator(int amount)
    {
        if (animator != null)
        {
            // The Animator keeps a running coin count; each purchase adds its price.
            int currentTokens = animator.GetInteger("Coins");
            animator.SetInteger("Coins", currentTokens + amount);
        }
    }

    private VendingMachine_Element GetVendingMachineButton(int index)
    {
        // Linear search that returns the first element with a matching index, or null if none
        // matches.
        foreach (VendingMachine_Element e in vendingElements)
        {
            if (e.networked_button.buttonIndex == index)
            {
                return e;
            }
        }

        return null;
    }

    /// <summary>
    /// Decides on the host whether a press succeeds; on a client it always returns false, and
    /// Deserialize only calls it on the host.
    /// </summary>
    private bool ButtonPress(int buttonIndex, CSteamID steamID)
    {
        if (buttonIndex < 0) //Skip on -1, that means its not a button
        {
            return false;
        }

        if (Dravelin_Network.IsHost)
        {
            VendingMachine_Element vmButton = GetVendingMachineButton(buttonIndex);

            Network_Player player = network.GetPlayerFromID(steamID);

            // The hatch succeeds only while a purchase is pending and the pressing player is
            // known.
            if (buttonIndex == hatchButton.buttonIndex)
            {

                if (player != null && latestPurchase != null)
                {
                    return true;
                }

            }

            // A buy is refused while an earlier purchase waits, so items are consumed only when
            // the hatch is empty.
            if (vmButton != null && player != null && latestPurchase == null)
            {
                if (vmButton.HasInteractRequirement(player))
                {
                    vmButton.ConsumeRequiredItems(player, questItemManager);
                    latestPurchase = vmButton;
                    
                    return true;
                }
            }
        }

        return false;
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.InteractableButtonPress:
                Message_InteractableButtonPress m = msg as Message_InteractableButtonPress;
                // A message that has already failed skips all effects but still reaches the
                // forwarder.
                if (m.success)
                {
                    if (Dravelin_Network.IsHost)
                    {
                        m.success = ButtonPress(m.buttonIndex, m.SteamID);
                    }

                    if (m.success) //Repeat if succeeded, as ButtonPress can fail on host
                    {
                        Network_Player player = network.GetPlayerFromID(m.SteamID);
                        if (player != null)
                        {
                            if (m.buttonIndex == hatchButton.buttonIndex) //Hatch button was pressed, start animation etc
                            {
                                PickupVendingHatch(player);
                            }
                            else //Item button was pressed and succeeded, start animation and add tokens
                            {
                                VendingMachine_Element vmButton = GetVendingMachineButton(m.buttonIndex);
                                if (vmButton != null)
                                {
                                    hatchButton.gameObject.SetActiveSafe(true);

                                    // Clients do not run ButtonPress, so they record the pending
                                    // purchase here.
                                    if (!Dravelin_Network.IsHost)
                                    {
                                        latestPurchase = vmButton;
                                    }

                                    AddTokensToAnimator(vmButton.interactRequirement.amount);
                                    animator?.SetBool("Package", latestPurchase != null);

#region Achievements
                                    if (vmButton.interactRequirement != null && vmButton.interactRequirement.questItem != null)
                                    {
                                        if (vmButton.interactRequirement.questItem.questItemType == QuestItemType.Tangaroa_Token)
                                        {
                                            // Added on every peer that handles the successful
                                            // message, whichever player bought.
                                            AchievementHandler.Stat_player_token_spend_tangaroa += vmButton.interactRequirement.amount;
                                            AchievementHandler.SetStat(StatType.stat_player_token_spend_tangaroa, AchievementHandler.Stat_player_token_spend_tangaroa);
                                        }
                                    }
#endregion
                                }
                            }
                        }
                    }
                }

                // Every press message, successful or not, is passed on after the local effects.
                buttonForwarder.HandleMessage(m);
                return true;

            default:
                return base.Deserialize(msg, remoteID);
        }
    }

    private void PickupVendingHatch(Network_Player interactPlayer)
    {
        if (latestPurchase == null || interactPlayer == null)
        {
            Helper.LogBuild("Failed to loot vendingmachine hatch, latest purchase or interacting player was null");
            return;
        }

        // Quest items are added once, by the host, through QuestItemManager's static method.
        if (Dravelin_Network.IsHost && latestPurchase.itemExtract.IsQuestItem)
        {
            QuestItemManager.AddQuestItem(latestPurchase.itemExtract.questItem.questItemType, latestPurchase.itemExtract.amount);
        }

        // Inventory items go only to the collecting player, and only on that player's own machine.
        if (interactPlayer.IsLocalPlayer)
        {
            if (latestPurchase != null && !latestPurchase.itemExtract.IsQuestItem)
            {
                interactPlayer.Inventory.AddItem(latestPurchase.itemExtract.inventoryItem.UniqueName,
                    latestPurchase.itemExtract.amount);
            }
        }

        // Clearing runs on every peer so the hatch closes everywhere.
        latestPurchase = null;
        hatchButton.gameObject.SetActiveSafe(false);
        animator?.SetBool("Package", false);
    }


    public void RestoreVendingMachine(RGD_LandmarkItem_VendingMachine rgd_vending)
    {
        // -1 means no pending purchase was saved; an index with no matching element is ignored as
        // well.
        if (rgd_vending.lastPurchaseButtonIndex != -1) //Have stored a latest purchase
        {
            VendingMachine_Element latest = GetVendingMachineButton(rgd_vending.lastPurchaseButtonIndex);
            if (latest != null)
            {
                latestPurchase = latest;
                hatchButton.gameObject.SetActiveSafe(true);
            }
        }

        // Runs even when nothing was restored, so the Package flag always matches latestPurchase.
        animator?.SetBool("Package", latestPurchase != null);
    }
}
