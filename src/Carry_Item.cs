/*
 * Networks the pick-up and drop of a physics object whose local interaction is handled by a Carry
 * component. Initialize hooks Carry's start and stop events and registers the object under
 * ObjectIndex. Scene objects with a nonzero sceneObjectIndex do this in Start, and others need an
 * explicit call. On the host a request is applied at once and then sent to all other peers, while
 * a client only sends it to the host; Deserialize applies incoming messages through StartCarry and
 * StopCarry. A carry makes the body kinematic and parents objectToParent to the carrier's right
 * hand, using first- or third-person offsets.
 */
using Steamworks;
using System;
using UnityEngine;

public class Carry_Item : MonoBehaviour_ID_Network
{
    public Action OnDestroyed;

    public Carry carryScript;

    [SerializeField]
    private Transform objectToParent;

    /// <summary>
    /// Hand-local offsets used while the local player is in first person. The thirdP pair is used
    /// in third person and for every remote carrier.
    /// </summary>
    [SerializeField]
    protected Vector3 carryPosOffset;

    [SerializeField]
    protected Vector3 carryRotOffset = new Vector3(0f, 0f, 0f);

    [SerializeField]
    protected Vector3 thirdPcarryPosOffset;

    [SerializeField]
    protected Vector3 thirdPcarryRotOffset = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Zero means the object is not a scene object and waits for Initialize to be called.
    /// </summary>
    [SerializeField]
    private uint sceneObjectIndex;

    private Dravelin_Network network;
    /// <summary>
    /// Guards against subscribing twice and decides whether OnDestroy must unregister the ID.
    /// </summary>
    private bool hasBeenInitialized = false;

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        if (sceneObjectIndex != 0)
        {
            Initialize(sceneObjectIndex);
        }
    }

    /// <summary>
    /// Before destruction, removes the perspective listener and releases the carrier at their feet.
    /// This keeps the perspective event from holding a handler for a destroyed object.
    /// </summary>
    public void OnPreDestroy()
    {
        if (carryScript != null)
        {
            if (carryScript.CarryingPlayer != null)
            {
                if (carryScript.CarryingPlayer.IsLocalPlayer)
                {
                    ListenToCharacterPerspectiveChange(carryScript.CarryingPlayer, false);
                }
                StopCarry(carryScript.CarryingPlayer, carryScript.CarryingPlayer.FeetPosition);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (hasBeenInitialized)
        {
            NetworkIDManager.RemoveNetworkID(this, typeof(Carry_Item));
        }

        OnDestroyed?.Invoke();
    }

    private void OnStartCarry(Network_Player player)
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        Message_NetworkBehaviour_ID_SteamID message = new Message_NetworkBehaviour_ID_SteamID(Messages.StartCarryItem, network.NetworkIDManager, ObjectIndex, player.steamID);
        // The host is the authority: it applies the carry first, then tells every other peer. A
        // client waits for the host, whose Deserialize takes the player from the sender's ID.
        if (Dravelin_Network.IsHost)
        {
            StartCarry(player);
            network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    private void OnStopCarry(Network_Player player)
    {
        // The dropping client computes the drop point and sends it along, so every peer places the
        // object at the same spot.
        Vector3 dropPosition = GetDropPosition(player);
        Message_StopCarryPosition message = new Message_StopCarryPosition(Messages.StopCarryItem, network.NetworkIDManager, ObjectIndex, player.steamID, dropPosition);

        if (Dravelin_Network.IsHost)
        {
            StopCarry(player, dropPosition);
            network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void Initialize(uint objectIndex)
    {
        // A second call would add the handlers again and fire every start and stop twice.
        if (hasBeenInitialized)
        {
            return;
        }

        carryScript.OnStartCarry += OnStartCarry;
        carryScript.OnStopCarry += OnStopCarry;
        hasBeenInitialized = true;
        ObjectIndex = objectIndex;
        NetworkIDManager.AddNetworkID(this, typeof(Carry_Item));
    }

    /// <summary>
    /// Casts from the carrier's camera along its forward direction, up to twice the use distance,
    /// against the ground mask. Example: with a use distance of 3, ground 5 units ahead is hit and
    /// used, while ground 7 units ahead falls back to the player's position.
    /// </summary>
    private Vector3 GetDropPosition(Network_Player player)
    {
        if (player == null)
        {
            return Vector3.zero;
        }
        if (Physics.Raycast(player.CameraTransform.position, player.CameraTransform.forward, out RaycastHit hitInfo, Player.UseDistance * 2.0f, (int)LayerMasks.MASK_GroundMask))
        {
            return hitInfo.point;
        }
        return player.transform.position;
    }

    public bool StartCarry(Network_Player player)
    {
        // Fails if the object already has a carrier, so a duplicate or racing start message cannot
        // take it from that carrier. The result is what Deserialize returns.
        if (player == null || carryScript == null || carryScript.CarryingPlayer != null)
        {
            return false;
        }

        // Kinematic, so physics does not move the body while it follows the hand.
        GetComponent<Rigidbody>().isKinematic = true;
        carryScript.StartCarrying(player);
        if (objectToParent != null)
        {
            objectToParent.SetParentSafe(player.rightHandParent);
            SetStartCarriedOffsets(player);
        }

        return true;
    }

    private bool StopCarry(Network_Player player, Vector3 position)
    {
        // Only the current carrier can drop the object. A stop for anyone else returns false.
        if (carryScript == null || carryScript.CarryingPlayer == null || player == null || carryScript.CarryingPlayer != player)
        {
            return false;
        }

        GetComponent<Rigidbody>().isKinematic = false;
        carryScript.StopCarrying(player);

        // Resets parent, position and rotation first. The drop position below then overwrites the
        // position set there.
        SetStopCarriedOffsets(player);

        if (objectToParent != null)
        {
            objectToParent.SetParentSafe(null);
            objectToParent.transform.position = position;
        }

        return true;
    }

    private void SetStartCarriedOffsets(Network_Player player)
    {
        // Returns early if the hand, the model or the object is missing, leaving the object under
        // whatever parent StartCarry set.
        if (player == null || player.rightHandParent == null || player.currentModel == null || objectToParent == null)
        {
            return;
        }

        objectToParent.transform.SetParent(player.rightHandParent);

        // Only the local carrier can switch perspective, so only it listens. Remote carriers
        // always get the third-person offsets.
        if (player.IsLocalPlayer)
        {
            ListenToCharacterPerspectiveChange(player, true);
            if (player.currentModel.thirdPersonSettings.ThirdPersonState)
            {
                objectToParent.transform.localPosition = thirdPcarryPosOffset;
                objectToParent.transform.localEulerAngles = thirdPcarryRotOffset;
            }
            else
            {
                objectToParent.transform.localPosition = carryPosOffset;
                objectToParent.transform.localEulerAngles = carryRotOffset;
            }
        }
        else
        {
            objectToParent.transform.localPosition = thirdPcarryPosOffset;
            objectToParent.transform.localEulerAngles = thirdPcarryRotOffset;
        }
    }

    private void SetStopCarriedOffsets(Network_Player player)
    {
        if (objectToParent == null)
        {
            return;
        }

        objectToParent.transform.SetParent(player.transform.parent);
        // Places the object 0.9 units below the player's origin along the player's up axis, with
        // zero rotation.
        objectToParent.transform.position = player.transform.position - player.transform.up * 0.9f;
        objectToParent.transform.rotation = Quaternion.Euler(Vector3.zero);

        if (player.IsLocalPlayer)
        {
            ListenToCharacterPerspectiveChange(player, false);
        }
    }

    /// <summary>
    /// Adds or removes OnPerspectiveSwap on the carrier's current model. Calls pair up across start
    /// and stop, and removing a handler that is not present does nothing.
    /// </summary>
    private void ListenToCharacterPerspectiveChange(Network_Player playerNetwork, bool value)
    {
        if (value)
        {
            playerNetwork.currentModel.thirdPersonSettings.OnThirdpersonModelChange += OnPerspectiveSwap;
            return;
        }

        playerNetwork.currentModel.thirdPersonSettings.OnThirdpersonModelChange -= OnPerspectiveSwap;
    }

    private void OnPerspectiveSwap(bool toThirdPerson)
    {
        if (objectToParent == null)
        {
            return;
        }
        if (toThirdPerson)
        {
            objectToParent.transform.localPosition = thirdPcarryPosOffset;
            objectToParent.transform.localEulerAngles = thirdPcarryRotOffset;
        }
        else
        {
            objectToParent.transform.localPosition = carryPosOffset;
            objectToParent.transform.localEulerAngles = carryRotOffset;
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        switch (msg.Type)
        {
            case Messages.StartCarryItem:
                Message_NetworkBehaviour_ID_SteamID message4 = msg as Message_NetworkBehaviour_ID_SteamID;
                // The host takes the player from the sender's connection ID rather than from the
                // SteamID in the message. Other peers take the player named in the message, which
                // came from the host.
                return StartCarry(network.GetPlayerFromID(Dravelin_Network.IsHost ? remoteID : message4.SteamID));
            case Messages.StopCarryItem:
                Message_StopCarryPosition message3 = msg as Message_StopCarryPosition;
                return StopCarry(network.GetPlayerFromID(Dravelin_Network.IsHost ? remoteID : message3.SteamID), message3.Position);
        }
        return base.Deserialize(msg, remoteID);
    }
}
