/*
 * Runs a placeable stand from which a player picks up a throwable anchor, throws it, and then
 * holds the raft once the anchor lands. The stand moves through three states. First, a player is
 * connected, meaning anchor_Throwable's anchor_stand points back here. Next, the anchor is in
 * flight, with thrownAnchor set. Last, it is fully anchored: fullyAnchored is set and the raft's
 * anchor count is raised. The host applies connect, disconnect and landing, then broadcasts them,
 * while clients send requests to the host and change state when the messages reach Deserialize.
 * Update redraws the rope every frame until the anchor holds, and Serialize_Create replays the
 * anchored and connected states for peers that join later.
 */
using Steamworks;
using System.Collections;
using UnityEngine;

public class Anchor_Throwable_Stand : MonoBehaviour_Network, IRaycastable
{
    public Block block;
    [SerializeField]
    private GameObject pickupModel;
    [SerializeField]
    private Item_Base usableItemOnPickup;
    [SerializeField]
    private Rope rope;
    [SerializeField]
    private Transform ropeConnectionTransform;

    /// <summary>
    /// Shared by every stand. It is set in Start and fetched again in Deserialize when still null,
    /// so a create message handled before Start still finds the raft.
    /// </summary>
    private static Raft raft;

    /// <summary>
    /// Non-null means the stand is busy (see IsBusy). The stand counts as connected only while this
    /// throwable's anchor_stand still points back to this stand.
    /// </summary>
    private Anchor_Throwable anchor_Throwable;
    /// <summary>
    /// The anchor once it has left the hand. On a peer that handles ThrowableStandCreate it is
    /// destroyed, and pickupModel stands in as the landed anchor.
    /// </summary>
    private Anchor thrownAnchor;

    /// <summary>
    /// Set only by OnAnchorHit on the host or by a ThrowableStandCreate message. Once true, Update
    /// no longer tracks the rope.
    /// </summary>
    private bool fullyAnchored;
    private bool hasThrownAnchor;
    private bool hasBeenPlaced;

    /// <summary>
    /// Captured only for the local player on connect, and restored on disconnect or after a throw.
    /// </summary>
    private Item_Base previousItemInHand;

    //Network
    private Dravelin_Network network;
    /// <summary>
    /// The player holding this stand's anchor, or null when nobody is connected.
    /// </summary>
    private Network_Player playerNetwork;

    public GameObject PickupModel
    {
        get { return pickupModel; }
    }

    public Rope Rope
    {
        get { return rope; }
    }

    public Transform RopeConnectionTransform
    {
        get { return ropeConnectionTransform; }
    }

    public bool FullyAnchored
    {
        get { return fullyAnchored; }
        set { fullyAnchored = value; }
    }

    public bool HasThrownAnchor
    {
        get { return hasThrownAnchor; }
        set { hasThrownAnchor = value; }
    }

    void Start()
    {
        block = GetComponent<Block>();
        raft = ComponentManager<Raft>.Value;
        network = ComponentManager<Dravelin_Network>.Value;

        // Unsubscribed in OnDestroy, so a destroyed stand no longer receives shifts.
        WorldShiftManager.OnWorldShift += OnWorldShift;

    }

    void Update()
    {
        // Once anchored, the rope keeps the endpoints set on landing; it is only forced visible
        // and no input is read.
        if (FullyAnchored)
        {
            if (!rope.gameObject.activeInHierarchy) rope.gameObject.SetActive(true);
            return;
        }

        SetRopePositionAndLayer();

        if (IsConnected())
        {
            if (MyInput.GetButtonDown("LMB"))
            {
                //Do throw animation
                playerNetwork.Animator.anim.SetBool("HookThrow", true);
            }
            else if (MyInput.GetButtonDown("RMB") && !MyInput.GetButton("LMB"))
            {
                // The host disconnects at once and tells the others. A client only asks the host,
                // and its own state changes when DisconnectThrowableAnchorStand is handled in
                // Deserialize.
                if (Dravelin_Network.IsHost)
                {
                    Message_NetworkBehaviour msg = new Message_NetworkBehaviour(Messages.DisconnectThrowableAnchorStand, this);
                    network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    DisconnectThrowableWithStand();
                }
                else
                {
                    Message_NetworkBehaviour msg = new Message_NetworkBehaviour(Messages.DisconnectThrowableAnchorStand, this);
                    network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
        else if (thrownAnchor != null && !fullyAnchored && thrownAnchor.transform.position.y < GameManager.OceanBottom)
        {
            OnAnchorHit();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The raft's anchor count drops by one only if this stand was holding, whether the landed
        // object is the thrown anchor or the pickup model.
        if (fullyAnchored)
        {
            if (thrownAnchor != null) raft.RemoveAnchor(1);
            else if (PickupModel != null) raft.RemoveAnchor(1);
        }

        DisconnectThrowableWithStand();

        // Both objects were unparented from the stand, so they are destroyed here explicitly.
        if (thrownAnchor != null)
        {
            Destroy(thrownAnchor.gameObject);
        }
        else if (fullyAnchored)
        {
            Destroy(PickupModel.gameObject);
        }

        WorldShiftManager.OnWorldShift -= OnWorldShift;
    }

    private void OnBlockPlaced()
    {
        rope.autoTileMaterial = true;
    }

    /// <summary>
    /// True while any throwable is referenced; DisconnectThrowableWithStand is what clears it.
    /// </summary>
    public bool IsBusy()
    {
        return anchor_Throwable != null;
    }

    /// <summary>
    /// Called with the anchor as it leaves the hand. The block returns no item and can no longer be
    /// removed. The anchor is unparented from the player so it flies on its own and is moved to the
    /// "Anchor" layer, and both hook animation flags are cleared.
    /// </summary>
    public void OnThrowableThrow(Anchor thrownAnchor)
    {
        block.itemToReturnOnDestroy = null;
        block.canBeRemoved = false; //No longer can be removed because returning null
        this.thrownAnchor = thrownAnchor;
        this.thrownAnchor.SetReciever(transform);
        this.thrownAnchor.transform.SetParent(null);
        this.thrownAnchor.gameObject.SetLayerSafe(LayerMask.NameToLayer("Anchor"));
        HasThrownAnchor = true;

        playerNetwork.Animator.anim.SetBool("HookThrow", false);
        playerNetwork.Animator.anim.SetBool("HookInHand", false);

        // The local player's hands are emptied, and ReselectItem restores the remembered item 0.5
        // seconds later.
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.PlayerItemManager.SelectUsable(null);
            StartCoroutine(ReselectItem(0.5f));
        }
    }

    private IEnumerator ReselectItem(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);

        // The nested null checks guard against the player or its managers being gone when the
        // delay ends.
        if (playerNetwork != null)
        {
            if (playerNetwork.PlayerItemManager != null)
            {
                playerNetwork.PlayerItemManager.SelectUsable(previousItemInHand);
            }
            if (playerNetwork.Inventory != null) playerNetwork.Inventory.hotbar.ReselectCurrentSlot();
            if (playerNetwork.IsLocalPlayer) PlayerItemManager.IsBusy = false;
        }
    }

    public void OnAnchorHit()
    {
        // Runs only on the host and only once. It freezes the anchor's physics and sends its final
        // transform so other peers swap their in-flight copy for the pickup model. The host itself
        // keeps thrownAnchor.
        if (!FullyAnchored && Dravelin_Network.IsHost)
        {
            thrownAnchor.GetComponent<Rigidbody>().isKinematic = true;
            fullyAnchored = true;

            network.RPC(new Message_ThrowableStandCreate(Messages.ThrowableStandCreate, this, thrownAnchor.transform), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);

            //Add to anchor count
            raft.AddAnchor(true, this.gameObject);
        }
    }

    public void DestroyStand()
    {
        // Removal goes through networked block removal; this stand's OnDestroy then lowers the
        // anchor count.
        BlockCreator.RemoveBlockNetwork(GetComponentInParent<Block>(), null);
    }

    /// <summary>
    /// Returns false when this player is already connected or anyone else is; Deserialize passes
    /// that result back. The pickup model is hidden because the anchor is now in hand. Only the
    /// local player has its item swapped for usableItemOnPickup and PlayerItemManager marked busy.
    /// </summary>
    public bool ConnectStandWithThrowable(Network_Player player)
    {
        if (playerNetwork == player) return false;
        if (IsConnected()) return false;

        block.canBeRemoved = false; //So players cannot remove this block

        pickupModel.SetActive(false);

        anchor_Throwable = player.GetComponentInChildren<Anchor_Throwable>();
        anchor_Throwable.anchor_stand = this;



        playerNetwork = player;
        playerNetwork.Animator.SetAnimation(PlayerAnimation.Index_2_Hook, false);

        if(player.IsLocalPlayer)
        {
            previousItemInHand = playerNetwork.PlayerItemManager.useItemController.GetCurrentItemInHand();

            playerNetwork.PlayerItemManager.SelectUsable(usableItemOnPickup);
            playerNetwork.Animator.anim.SetBool("HookInHand", true);

            PlayerItemManager.IsBusy = true;
        }

        return true;
    }

    public void DisconnectThrowableWithStand()
    {
        // Does nothing when not connected, which lets OnDestroy call it unconditionally.
        if (!IsConnected()) return;

        //Block can be removed
        if (block != null)
        block.canBeRemoved = true;

        anchor_Throwable.anchor_stand = null;

        pickupModel.SetActive(true);
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Animator.anim.SetBool("HookInHand", false);

            playerNetwork.PlayerItemManager.SelectUsable(previousItemInHand);
            PlayerItemManager.IsBusy = false;
        }

        // The rope is detached and hidden until the next connection, throw or landing sets it
        // again.
        rope.ResetParent();
        rope.gameObject.SetActive(false);

        playerNetwork = null;
        anchor_Throwable = null;
    }

    public Transform GetThrownAnchor()
    {
        // Peers that handled ThrowableStandCreate have destroyed thrownAnchor, so the pickup model
        // marks the landed anchor there.
        if (FullyAnchored && thrownAnchor == null)
        {
            return PickupModel.transform;
        }
        else return thrownAnchor.transform;
    }

    /// <summary>
    /// Picks rope endpoints by state. When connected, the rope runs from the hand to the stand. In
    /// flight, it runs from the anchor to the stand's fixed world point. When idle, it runs between
    /// the stand's connection point and the pickup model resting on it.
    /// </summary>
    private void SetRopePositionAndLayer()
    {
        if (IsConnected())
        {
            // In first person the hand point is converted with WorldPointToFOVPointLocal, so the
            // rope meets the hand as the first-person view draws it.
            if (playerNetwork.IsLocalPlayer && !playerNetwork.currentModel.thirdPersonSettings.ThirdPersonModel)
            {
                rope.SetPosition(0, anchor_Throwable.anchorParent, Helper.WorldPointToFOVPointLocal(anchor_Throwable.anchorParent.position, anchor_Throwable.anchorParent));
                rope.SetPosition(1, RopeConnectionTransform);
            }
            else
            {
                rope.SetPosition(0, anchor_Throwable.anchorParent);
                rope.SetPosition(1, RopeConnectionTransform);
            }
        }
        else if (thrownAnchor != null)
        {
            rope.SetPosition(0, thrownAnchor.transform);
            rope.SetPosition(1, ropeConnectionTransform.position, false);
        }
        else
        {
            rope.ResetParent();
            rope.SetPosition(0, ropeConnectionTransform.position, false);
            rope.SetPosition(1, pickupModel.transform.position, false);
        }
    }

    private bool IsConnected()
    {
        if (anchor_Throwable == null) return false;

        // Both checks are needed because another stand can assign itself to the same throwable's
        // anchor_stand while this stand still holds the reference.
        return anchor_Throwable.anchor_stand == this;
    }


    /// <summary>
    /// The thrown or landed anchor has no parent, so it is offset by hand. For example, a shift of
    /// (100,0,0) moves an anchor at x 150 to x 50.
    /// </summary>
    private void OnWorldShift(Vector3 shift)
    {
        if (thrownAnchor != null) thrownAnchor.transform.position -= shift;
        else if (FullyAnchored)
        {
            PickupModel.transform.position -= shift;
        }
    }

    public void OnIsRayed()
    {
        if (!MyInput.GetButtonDown("Interact") || !Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance))
        {
            return;
        }
        // A holding anchor is let go with its stand (other players' copies still name the thrower as connected).
        if (fullyAnchored)
        {
            DestroyStand();
            return;
        }
        // No new connection is made while an anchor is out or a player is already holding this
        // one.
        if (hasThrownAnchor || IsConnected())
        {
            return;
        }
        Network_Player localPlayer = ComponentManager<Network_Player>.Value;
        Message_NetworkBehaviour_SteamID msg = new Message_NetworkBehaviour_SteamID(Messages.ConnectThrowableAnchorStand, this, localPlayer.steamID);
        // The host connects at once and broadcasts; a client only sends the request to the host.
        if (Dravelin_Network.IsHost)
        {
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            ConnectStandWithThrowable(localPlayer);
        }
        else
        {
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void OnRayEnter() { }

    public void OnRayExit() { }

    public override RGD Serialize_Save()
    {
        return new RGD_AnchorThrowable(RGDType.Block_AnchorThrowable, GetComponent<Block>(), this);
    }

    /// <summary>
    /// Replays this stand's state for a joining peer: first the landed anchor's transform if it
    /// holds, then the connected player, if any.
    /// </summary>
    public override void Serialize_Create()
    {


        if(HasThrownAnchor && FullyAnchored)
        {
            // Falls back to the pickup model when this peer has already destroyed its thrown
            // anchor copy.
            Transform anchor = thrownAnchor == null ? PickupModel.transform : thrownAnchor.transform;

            AddMessage(new Message_ThrowableStandCreate(Messages.ThrowableStandCreate, this, anchor));
        }

        if (IsConnected()){
            AddMessage(new Message_NetworkBehaviour_SteamID(Messages.ConnectThrowableAnchorStand, this, network.GetIDFromPlayer(playerNetwork)));

        }

    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Messages type = msg.Type;
        switch (type)
        {
            // Hides both the pickup model and the rope while the anchor is in the air.
            case Messages.ThrowableStandCreateInAir:
                pickupModel.SetActive(false);
                rope.gameObject.SetActive(false);
                return false;

            // Replaces any in-flight copy with the unparented pickup model at the sent transform.
            // It then marks the stand anchored, blocks removal, pins the rope between stand and
            // model, and adds one anchor to the raft.
            case Messages.ThrowableStandCreate:
                if (thrownAnchor != null) Destroy(thrownAnchor.gameObject);
                Message_ThrowableStandCreate onPickupMsg = msg as Message_ThrowableStandCreate;
                pickupModel.SetActive(true);
                pickupModel.transform.SetParent(null);
                pickupModel.transform.position = onPickupMsg.Position;
                pickupModel.transform.eulerAngles = onPickupMsg.Rotation;

                fullyAnchored = true;
                if (block == null) block = GetComponent<Block>();
                if (block != null)  block.canBeRemoved = false; //Cannot remove when anchoring
                rope.SetPosition(0, ropeConnectionTransform);
                rope.SetPosition(1, pickupModel.transform);

                //Add to anchor count
                if (raft == null) raft = ComponentManager<Raft>.Value;
                raft.AddAnchor(true, this.gameObject);

                return false;

            case Messages.ConnectThrowableAnchorStand:
                Message_NetworkBehaviour_SteamID sidMsg = msg as Message_NetworkBehaviour_SteamID;
                // Returns whether the connection was made, so a refused or duplicate request
                // yields false.
                return ConnectStandWithThrowable(network.GetPlayerFromID(sidMsg.SteamID));

            case Messages.DisconnectThrowableAnchorStand:
                DisconnectThrowableWithStand();
                return true;
        }

        return false;
    }



}


/// <summary>
/// Stores position and Euler rotation as six separate floats; the Vector3 properties pack and
/// unpack them.
/// </summary>
[System.Serializable]
public class Message_ThrowableStandCreate : Message_NetworkBehaviour
{
    private float xPos;
    private float yPos;
    private float zPos;

    private float xRot;
    private float yRot;
    private float zRot;

    public Vector3 Position
    {
        get { return new Vector3(xPos, yPos, zPos); }
        set { xPos = value.x; yPos = value.y; zPos = value.z; }
    }

    public Vector3 Rotation
    {
        get { return new Vector3(xRot, yRot, zRot); }
        set { xRot = value.x; yRot = value.y; zRot = value.z; }
    }

    /// <summary>
    /// Captures the anchor's world position and Euler angles at the moment the message is built.
    /// </summary>
    public Message_ThrowableStandCreate(Messages type, MonoBehaviour_Network behaviour, Transform anchor) : base(type, behaviour)
    {
        Position = anchor.position;
        Rotation = anchor.eulerAngles;
    }

}
