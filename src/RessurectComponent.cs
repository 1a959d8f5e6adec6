using Steamworks;
using UnityEngine;

/// <summary>
/// Lets a local player pick up a dead player, carry them on the shoulder, drop them or put them in
/// a free bed. On the host each action is applied at once and sent to the other clients. A client
/// only sends the request here and changes nothing locally.
/// </summary>
public class RessurectComponent : MonoBehaviour
{
    [SerializeField] private Network_Player playerNetwork;

    [SerializeField] private Transform firstPersonCarryTransform;
    [SerializeField] private Transform thirdPersonCarryTransform;

    [SerializeField] private bool isCarrying;
    [SerializeField] private bool beingCarried;

    private bool aimingAtDead;

    //Components
    private DisplayTextManager displayTextManager;

    /// <summary>
    /// The carrier sets BeingCarried and CarriedByPlayer on the carried player's component.
    /// IsCarrying and CarriedPlayer belong to the carrier.
    /// </summary>
    public bool BeingCarried { get => beingCarried; set => beingCarried = value; }
    public bool IsCarrying { get => isCarrying; }
    public Network_Player CarriedPlayer { get => carriedPlayer;}
    public Network_Player CarriedByPlayer { get => carriedByPlayer; set => carriedByPlayer = value; }
    public Network_Player IncapacitatedPlayerAtCursor { get => incapacitatedPlayerAtCursor; }


    [SerializeField] private Network_Player carriedPlayer;
    [SerializeField] private Network_Player carriedByPlayer;
    private Network_Player incapacitatedPlayerAtCursor;

    private void Start()
    {
        displayTextManager = ComponentManager<DisplayTextManager>.Value;
    }

    private void Update()
    {
        //Can't pick up a player while already carrying one
        if (!IsCarrying)
        {
            CheckForPlayerToCarry();
        }
        else
        {
            HandleCarrying();
        }
    }

    //Carry player on shoulder
    public bool StartCarryingPlayer(Network_Player otherPlayer)
    {
        // A null player returns false and changes nothing. CanCarryPlayer is not rechecked here.
        if (otherPlayer == null)
        {
            Debug.LogWarning("Can't carry a player which is null");
            return false;
        }

        if (playerNetwork.IsLocalPlayer)
        {
            //Busy
            PlayerItemManager.IsBusy = true;

            //Disable thirdperson
            playerNetwork.currentModel.thirdPersonSettings.ThirdPersonState = false;

            //Hide item
            playerNetwork.PlayerItemManager.HideItemInHand();
        }

        // Both ends of the link are set, so StopCarryingPlayer can clear the carried player's back
        // reference later.
        otherPlayer.RessurectComponent.carriedByPlayer = playerNetwork;
        carriedPlayer = otherPlayer;
        isCarrying = true;

        playerNetwork.Animator.SetAnimation(PlayerAnimation.Index_7_CarryPlayer);

        //Set other player
        otherPlayer.RessurectComponent.beingCarried = true;
        otherPlayer.Animator.anim.SetBool("Carried", true);

        //Disable controller script
        otherPlayer.PersonController.enabled = false;

        //Make other character not move with platforms and stuffs anymore
        otherPlayer.PersonController.IsMovementFree = false;

        //Set grid height to position of myself
        otherPlayer.PersonController.waterFloatDravelin.setToSurface = false;

        //Set ragdoll transform to players carry point (so it originates from its original root)
        Transform parent = playerNetwork.IsLocalPlayer ? firstPersonCarryTransform : thirdPersonCarryTransform;
        // The local carrier sees itself in first person, so there the body hangs from the
        // first-person carry point. On every other machine it hangs from the third-person one.
        otherPlayer.transform.SetParent(parent);
        otherPlayer.transform.localPosition = Vector3.zero; //Just to make sure it's fully set

        // Rotations are zeroed so the body lines up with the carry point whatever pose it had when
        // picked up.
        otherPlayer.transform.localEulerAngles = Vector3.zero;
        otherPlayer.transform.localEulerAngles = Vector3.zero;
        otherPlayer.playerPivot.localEulerAngles = Vector3.zero;

        return true;
    }

    /// <summary>
    /// manipulatePosition is true for a plain drop and false when the caller places the body
    /// itself, as PlaceInBed does. With no carried player, the carrier's own state is still reset
    /// and the body handling is skipped.
    /// </summary>
    public void StopCarryingPlayer(bool manipulatePosition)
    {
        if (playerNetwork.IsLocalPlayer)
        {
            PlayerItemManager.IsBusy = false;
            displayTextManager.HideDisplayTexts();
        }

        //Play animation based on if we are currently using an item
        Item_Base currentCarry = playerNetwork.PlayerItemManager.useItemController.GetCurrentItemInHand();
        // Replays the select animation of the item in hand so the carry pose is left. With no item
        // or no such animation, the carrier goes back to idle.
        if (currentCarry != null && currentCarry.settings_usable.AnimationOnSelect != PlayerAnimation.None)
        {
            playerNetwork.Animator.SetAnimation(currentCarry.settings_usable.AnimationOnSelect);
        }
        else //Disable carry box
        {
            playerNetwork.Animator.SetAnimation(PlayerAnimation.Index_0_Idle, true, false);
        }

        isCarrying = false;

        //Reselect current hotbar slot actions
        playerNetwork.Inventory.hotbar.ReselectCurrentSlot();

        if (carriedPlayer != null)
        {
            // The body is reparented to the carrier's own parent, or to the scene root when the
            // carrier has none.
            carriedPlayer.RessurectComponent.beingCarried = false;

            //Reset animation of carried player
            carriedPlayer.Animator.anim.SetBool("Carried", false);

            //Reset ragdoll transform back to Network_Player root
            carriedPlayer.transform.SetParent(playerNetwork.transform.parent);

            //Reset ragdoll world position back to right before the parent got thrown on its hat (huehue)
            if (manipulatePosition)
            {
                // One-argument SetParent keeps the world position, so without a carrier parent the
                // body stays where the carry point was. With a parent it is moved to the carrier
                // and that position goes to SetNetworkPosition.
                if(playerNetwork.transform.parent != null)
                {
                    carriedPlayer.transform.position = playerNetwork.transform.position;
                    carriedPlayer.PersonController.SetNetworkPosition(playerNetwork.transform.position);
                }

                // Zeroed world rotation leaves the body upright after the shoulder pose.
                carriedPlayer.transform.eulerAngles = Vector3.zero;
            }

            //Mark that we are no longer carried by parent
            carriedPlayer.PersonController.IsMovementFree = true;

            //Reenable controller script
            carriedPlayer.PersonController.enabled = true;
            // The body takes over the carrier's controller type and surface setting, so a body
            // dropped by a swimming carrier ends up swimming too.
            carriedPlayer.PersonController.SwitchControllerType(playerNetwork.PersonController.controllerType);

            //Sync grid transform yOffset
            carriedPlayer.PersonController.waterFloatDravelin.setToSurface = playerNetwork.PersonController.waterFloatDravelin.setToSurface;

            //Check if need to setup diedUnderwater variable as well (shit code ahead)
            if (carriedPlayer.PlayerScript.diedUnderWater && playerNetwork.PersonController.controllerType == ControllerType.Default)
            {
                // diedUnderWater is cleared when the carrier is on the Default controller. It is
                // then set again if the body is in Water mode below the surface; that check runs
                // last, so it wins.
                carriedPlayer.PlayerScript.diedUnderWater = false;
            }
            if(carriedPlayer.PersonController.controllerType == ControllerType.Water && !carriedPlayer.PersonController.waterFloatDravelin.setToSurface)
            {
                carriedPlayer.PlayerScript.diedUnderWater = true;
            }

            //Reset references to parent
            carriedPlayer.RessurectComponent.CarriedByPlayer = null;
            carriedPlayer = null;
        }
    }

    /// <summary>
    /// A null bed returns false and the carry goes on. The carried player is cached first because
    /// StopCarryingPlayer clears carriedPlayer before the respawn needs it.
    /// </summary>
    public bool PlaceInBed(Bed bed)
    {
        if (bed == null)
        {
            Debug.LogError("Can't placed player in bed because the assigned bed is null");
            return false;
        }

        //Local reference to character
        Network_Player carriedPlayerLocal = carriedPlayer;

        //Stop carrying this player (but don't manipulate the position as its about to be chanced in the below statement)
        StopCarryingPlayer(false);

        //Start respawning at assigned bed
        carriedPlayerLocal.PlayerScript.StartRespawn(bed, false, true);

        return true;
    }

    //-----
    // Check
    //-----

    public bool CanCarryPlayer(Network_Player otherPlayer)
    {
        //Check if I'm already carrying
        if (IsCarrying)
        {
            return false;
        }

        //Is the other player dead? aren't we all at some point
        if (!otherPlayer.PlayerScript.IsDead)
        {
            return false;
        }

        //Is the other player being carried by another person
        if (otherPlayer.RessurectComponent.BeingCarried)
        {
            return false;
        }

        //Is the other player sleeping
        if (otherPlayer.BedComponent.Sleeping)
        {
            return false;
        }

        // Reached only when otherPlayer is non-null, dead, not already carried and not asleep, and
        // we carry no one.
        return true;
    }

    //-----
    // Handle Events
    //-----

    //Check if we want to raycast for players
    private void CheckForPlayerToCarry()
    {
        //Only on local
        if (!playerNetwork.IsLocalPlayer)
        {
            // Only the local player aims and takes input; remote copies never look for bodies.
            return;
        }

        //Only when not in a menu
        if(CanvasHelper.ActiveMenu != MenuType.None)
        {
            return;
        }

        //Busy
        if (PlayerItemManager.IsBusy)
        {
            return;
        }

        //Raycast at other players
        RaycastHit hit;
        // aimingAtDead records that this component put the carry prompt up, so HideDisplayTexts
        // runs once when the prompt goes away, not every frame while aiming elsewhere.
        if (!Helper.HitAtCursor(out hit, Player.UseDistance, LayerMasks.MASK_RemotePlayer))
        {
            //Disable display text
            if (aimingAtDead)
            {
                aimingAtDead = false;
                displayTextManager.HideDisplayTexts();
            }

            return;
        }

        //Get player from transform
        incapacitatedPlayerAtCursor = hit.transform.GetComponentInParent<Network_Player>();
        // The ray hits a collider somewhere under the player, so Network_Player is looked up on
        // the parents. A hit without one counts as a miss.
        if (incapacitatedPlayerAtCursor == null)
        {
            //Disable display text
            if (aimingAtDead)
            {
                aimingAtDead = false;
                displayTextManager.HideDisplayTexts();
            }

            return;
        }

        //Start carrying if the player is dead
        if (CanCarryPlayer(incapacitatedPlayerAtCursor))
        {
            //Show text
            aimingAtDead = true;
            // Shown every frame while a valid body is under the cursor.
            displayTextManager.ShowText(Helper.GetTerm("Game/Carry", true), MyInput.Keybinds["Interact"].MainKey);

            if (MyInput.GetButtonDown("Interact"))
            {
                //Hide text
                aimingAtDead = false;
                displayTextManager.HideDisplayTexts();

                //Send a message to other clients that we want to carry this player
                Message_NetworkBehaviour_SteamID message = new Message_NetworkBehaviour_SteamID(Messages.RessurectComponent_StartCarry, playerNetwork, incapacitatedPlayerAtCursor.steamID);

                // The host relays the carry and applies it itself. A client only sends the request
                // and does not start carrying here.
                if (Dravelin_Network.IsHost)
                {
                    playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);

                    StartCarryingPlayer(incapacitatedPlayerAtCursor);
                }
                else
                {
                    playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
        else
        {
            //Disable display text
            aimingAtDead = false;
            displayTextManager.HideDisplayTexts();
        }
    }

    /// <summary>
    /// Runs on every machine while carrying: the body's animator follows the carrier's water state
    /// and movement. Only the local carrier handles bed and drop input.
    /// </summary>
    private void HandleCarrying()
    {
        //If the remote of the player ended up null somehow, stop carrying
        if (carriedPlayer == null)
        {
            // A vanished body ends the carry without moving anything.
            StopCarryingPlayer(false);
            return;
        }

        //Set parameters for carried character to match this specific character (Only when we can damn)
        carriedPlayer.Animator.anim.SetBool("InWater", playerNetwork.PersonController.controllerType == ControllerType.Water);
        carriedPlayer.Animator.anim.SetFloat("MoveSpeed", playerNetwork.PersonController.moving ? 1f : 0f);

        //Check for client input
        if (!playerNetwork.IsLocalPlayer || CanvasHelper.ActiveMenu != MenuType.None)
        {
            return;
        }

        if (playerNetwork.IsLocalPlayer)
        {

            // The find-bed prompt is shown each frame and is replaced by the place-in-bed prompt
            // while aiming at a free bed.
            displayTextManager.ShowText(Helper.GetTerm("DeathMenu/FindBed"), MyInput.Keybinds["Interact"].MainKey);

            //Check if we are aiming at a bed
            RaycastHit hit;
            // A bed must be on the block layer, tagged Bed and have a Bed component. A Bed-tagged
            // hit without the component ignores Interact instead of dropping the body.
            if (Helper.HitAtCursor(out hit, Player.UseDistance, LayerMasks.MASK_Block) && hit.transform.tag == "Bed")
            {
                Bed bed = hit.transform.GetComponent<Bed>();
                if(bed != null)
                {
                    //We're looking at a free bed
                    if (!bed.Busy)
                    {
                        displayTextManager.ShowText(Helper.GetTerm("Game/PlaceInBed", true), MyInput.Keybinds["Interact"].MainKey);

                        //YIPP WE GONNA PLACE IN BED
                        if (MyInput.GetButtonDown("Interact"))
                        {
                            displayTextManager.HideDisplayTexts();

                            Message_Bed_Enter placeInBedMessage = new Message_Bed_Enter(Messages.RessurectComponent_PlaceInBed, playerNetwork, bed.ObjectIndex);

                            // Same host and client split as starting a carry: only the host places
                            // the body directly.
                            if (Dravelin_Network.IsHost)
                            {
                                playerNetwork.Network.RPC(placeInBedMessage, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);

                                PlaceInBed(bed);
                            }
                            else
                            {
                                playerNetwork.SendP2P(placeInBedMessage, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                            }
                        }
                    }
                    else
                    {
                        // An occupied bed shows no prompt, and Interact does nothing on it.
                        displayTextManager.HideDisplayTexts();
                    }
                }
            }
            else if (MyInput.GetButtonDown("Interact"))
            {
                //Stop carrying player
                displayTextManager.HideDisplayTexts();

                // Interact while not aiming at a bed drops the body.
                Message_NetworkBehaviour stopCarryMessage = new Message_NetworkBehaviour(Messages.RessurectComponent_StopCarry, playerNetwork);

                if (Dravelin_Network.IsHost)
                {
                    playerNetwork.Network.RPC(stopCarryMessage, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);

                    StopCarryingPlayer(true);
                }
                else
                {
                    playerNetwork.SendP2P(stopCarryMessage, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
    }
}
