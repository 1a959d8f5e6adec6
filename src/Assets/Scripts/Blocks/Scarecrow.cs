/*
 * Runs a scarecrow block whose health is the number of part rigidbodies it has left. Each hit
 * detaches the first part, which falls under physics with sound and floating turned on and is
 * destroyed 10 seconds later. Damage follows the host: the host removes the part and broadcasts,
 * while a client only sends the request. The block registers with NetworkIDManager on placement
 * and unregisters on destroy, so damage messages can find it by ObjectIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scarecrow : MonoBehaviour_ID_Network
{
    public bool Destroyed
    {
        get
        {
            // With 3 parts, health is 3; after three hits the list is empty and Destroyed is true,
            // so further DamageScarecrow calls return early.
            return this.Health <= 0;
        }
    }

    public int Health
    {
        get
        {
            return this.parts.Count;
        }
    }

    public bool Occupied
    {
        get
        {
            return this.occupied;
        }
        set
        {
            this.occupied = value;
        }
    }

    private void Start()
    {
        this.network = ComponentManager<Dravelin_Network>.Value;
        this.block = base.GetComponent<Block>();
    }

    private void OnBlockPlaced()
    {
        NetworkIDManager.AddNetworkID(this);
    }

    protected override void OnDestroy()
    {
        NetworkIDManager.RemoveNetworkID(this);
        base.OnDestroy();
    }

    public void DamageScarecrow()
    {
        if (this.Destroyed)
        {
            return;
        }
        // The message is addressed through NetworkIDManager and this ObjectIndex, which only
        // resolves after OnBlockPlaced has registered the block.
        Message_NetworkBehaviour_ID message_NetworkBehaviour_ID = new Message_NetworkBehaviour_ID(Messages.Scarecrow_Damage, this.network.NetworkIDManager, this.ObjectIndex);
        if (Dravelin_Network.IsHost)
        {
            this.network.RPC(message_NetworkBehaviour_ID, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            this.RemovePart();
            return;
        }
        this.network.SendP2P(this.network.HostID, message_NetworkBehaviour_ID, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public void DestroyPartInstantly()
    {
        if (this.Health > 0)
        {
            if (this.block == null)
            {
                // The block is fetched here in case Start has not run yet.
                this.block = base.GetComponent<Block>();
            }
            // Once any part is lost, removing the block gives back no item.
            this.block.itemToReturnOnDestroy = null;
            Rigidbody rigidbody = this.parts[0];
            if (rigidbody != null)
            {
                this.parts.RemoveAt(0);
                // Unlike RemovePart, the part is destroyed at once, with no sound or physics.
                UnityEngine.Object.Destroy(rigidbody.gameObject);
            }
        }
    }

    private void RemovePart()
    {
        if (this.Health > 0)
        {
            this.block.itemToReturnOnDestroy = null;
            Rigidbody rigidbody = this.parts[0];
            if (rigidbody != null)
            {
                FMODUnity.RuntimeManager.PlayOneShotAttached(this.eventRef_break, rigidbody.gameObject);
                // Making the part non-kinematic and turning on its collision sound and floating
                // lets it drop into the water before the delayed Destroy.
                rigidbody.isKinematic = false;
                rigidbody.GetComponent<OnCollisionPlaySound>().active = true;
                rigidbody.GetComponent<WaterFloatDravelin_Rigidbody>().enabled = true;
                this.parts.RemoveAt(0);
                UnityEngine.Object.Destroy(rigidbody.gameObject, 10f);
            }
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_Scarecrow(RGDType.Block_Scarecrow, base.GetComponent<Block>(), this);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, Steamworks.CSteamID remoteID)
    {
        Messages type = msg.Type;
        if (type != Messages.Scarecrow_Damage)
        {
            return false;
        }
        // Every Scarecrow_Damage message removes one part; all other message types are ignored.
        this.RemovePart();
        return true;
    }

    [FMODUnity.EventRef]
    [SerializeField]
    private string eventRef_break;

    [SerializeField]
    private List<Rigidbody> parts = new List<Rigidbody>();

    [HideInInspector]
    public Block block;

    private Dravelin_Network network;

    private bool occupied;
}
