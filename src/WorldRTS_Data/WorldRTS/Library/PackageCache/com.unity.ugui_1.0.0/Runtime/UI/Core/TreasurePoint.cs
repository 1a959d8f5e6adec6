/*
 * A networked treasure spot that is dug up in steps, revealed by the metal detector and can be
 * moved, along with the three messages that carry those changes. On the host, each Send method
 * applies the change and broadcasts it to other peers; on a client it only sends the request to
 * the host. Deserialize applies incoming messages and returns true on the host for its own message
 * types, which the code marks as a repost. Digging progress clamps to excevationCount, makes the
 * pickup collectable once reached and drives the chest animator. SetIsDugUp swaps the radii the
 * detector reads between the buried and ground pairs.
 */
using UnityEngine;
using Steamworks;

[System.Serializable]
public class Message_TreasurePoint_Move : Message_NetworkBehaviour_ID
{
    /// <summary>
    /// Values are stored in hundredths and truncated toward zero: 1.234 becomes 123 and reads back
    /// as 1.23, and -0.567 becomes -56 and reads back as -0.56.
    /// </summary>
    public int x, y, z, q, w, e;

    public Vector3 Position { get => new Vector3(x / 100f, y / 100f, z / 100f); set {
            x = (int) (value.x * 100f);
            y = (int) (value.y * 100f);
            z = (int) (value.z * 100f);
        } }

    public Vector3 UpDirection { get => new Vector3(q / 100f, w / 100f, e / 100f); set {
            q = (int) (value.x * 100f);
            w = (int) (value.y * 100f);
            e = (int) (value.z * 100f);
        } }

    public Message_TreasurePoint_Move(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Vector3 position, Vector3 upDirection) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.Position = position;
        this.UpDirection = upDirection;
    }
}

[System.Serializable]
public class Message_TreasurePoint_Reveal : Message_NetworkBehaviour_ID
{
    /// <summary>
    /// Deserialize copies this into isRevealedViaDetector.
    /// </summary>
    public bool reveal = true;

    public Message_TreasurePoint_Reveal(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, bool toReveal) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.reveal = toReveal;
    }
}

[System.Serializable]
public class Message_TreasurePoint_Excevate : Message_NetworkBehaviour_ID
{
    /// <summary>
    /// From a client this is the amount to add; the host rewrites it to the absolute progress
    /// before it goes to other peers.
    /// </summary>
    public int exceAmount;

    public Message_TreasurePoint_Excevate(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, int excevate) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.exceAmount = excevate;
    }
}

public class TreasurePoint : MonoBehaviour_ID_Network
{
    /// <summary>
    /// Progress cap; the point counts as buried while progress is below it.
    /// </summary>
    public int excevationCount = 5;
    [HideInInspector]
    public int currentExcevationProgress = 0;
    [HideInInspector]
    public bool isRevealedViaDetector;
    public int uniqueTreasureIndex;

    public PickupItem_Networked pickupNetworked;
    public Animator treasureChestAnimator;

    /// <summary>
    /// The detector measures closeness between the current inner and revelation radii, and
    /// SetIsDugUp copies these pairs into them.
    /// </summary>
    public float revelationRadiusBuried;
    public float innerRadiusBuried;

    [SerializeField]
    private TreasurePointDirt dirt;

    [HideInInspector]
    public float currentRevelationRadius;
    [HideInInspector]
    public float currentInnerRadius;

    [SerializeField]
    private ParticleSystem digParticles;

    public float revelationRadiusGround;
    public float innerRadiusGround;

    /// <summary>
    /// Set in Start, so the Send methods need Start to have run.
    /// </summary>
    private Dravelin_Network network;

    public bool IsBuried => currentExcevationProgress < excevationCount;

    void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    protected override void OnDestroy()
    {
        // The dirt is reparented so it is not destroyed with this object, and left alone while
        // leaving or quitting the game.
        if (dirt != null && !GameManager.IsLeavingGame && !GameManager.IsQuittingGame)
        {
            dirt.transform.SetParent(transform.parent);
            dirt.MarkAsRemoved();
        }

        // Unregisters both IDs that Initialize registered.
        NetworkIDManager.RemoveNetworkID(this, typeof(TreasurePoint));
		NetworkIDManager.RemoveNetworkID(pickupNetworked, typeof(PickupItem_Networked));
	}

    public virtual void Initialize(uint objectIndex, uint objectIndexPickup, Transform parent)
    {
        transform.SetParentSafe(parent);

        // Both indices are assigned before registration with NetworkIDManager.
        this.ObjectIndex = objectIndex;
        this.pickupNetworked.ObjectIndex = objectIndexPickup;

        NetworkIDManager.AddNetworkID(this, typeof(TreasurePoint));
        NetworkIDManager.AddNetworkID(this.pickupNetworked, typeof(PickupItem_Networked));

        SetIsDugUp(false);

        currentRevelationRadius = revelationRadiusBuried;
        currentInnerRadius = innerRadiusBuried;
    }

    public virtual int GetParentObjectIndex()
    {
        // Returns -1 both without a parent and when the parent has no MonoBehaviour_ID_Network.
        if (transform.parent == null)
        {
            return -1;
        }

        MonoBehaviour_ID_Network parentNetworkID = transform.parent.GetComponent<MonoBehaviour_ID_Network>();
        if (parentNetworkID != null)
        {
            return (int)parentNetworkID.ObjectIndex;
        }

        return (int)-1;
    }

    public void ProgressExcevation(int amount, bool addAchievement = true)
    {
        SetExcevationProgress(currentExcevationProgress + amount, addAchievement);
    }

    public void MoveToPosition(Vector3 position, Vector3 upDirection)
    {
        // Only y is flipped, e.g. (0.2, -0.9, 0) becomes (0.2, 0.9, 0).
        if (upDirection.y < 0) //do not allow up side down
            upDirection.y *= -1;

        transform.position = position;
        transform.up = upDirection;
    }

    public void SetExcevationProgress(int progress, bool addAchievement = true)
    {
        currentExcevationProgress = progress;

        // The stat counts only when progress lands exactly on 1, checked before the clamp; a jump
        // from 0 to 2 does not count.
        if (addAchievement && currentExcevationProgress == 1)
            AchievementHandler.SetStat(StatType.stat_player_excevations_treasure, ++AchievementHandler.Stat_player_excevations_treasure);

        // Example: with a count of 5, progress 4 plus 3 is stored as 5. Values below 0 are not
        // clamped.
        if (currentExcevationProgress > excevationCount)
            currentExcevationProgress = excevationCount;

        // Pickable only once progress reaches excevationCount.
        pickupNetworked.PickupItem.canBePickedUp = !IsBuried;

        UpdateExcevationAnimator();
        // Runs on every set, including resets and host rebroadcasts.
        PlayDigEffect();
    }

    public void ResetExcevationProgress()
    {
        SetExcevationProgress(0);
    }

    public void PlayDigEffect()
    {
        if (digParticles != null)
            digParticles.Play();
    }

    public void UpdateExcevationAnimator()
    {
        if (treasureChestAnimator != null)
            treasureChestAnimator.SetInteger("Excevation", currentExcevationProgress);
    }

    public void SetIsDugUp(bool value)
    {
        // The reveal flag and the radii change together here, while the reveal message sets only
        // the flag.
        this.isRevealedViaDetector = value;
        if (value)
        {
            currentRevelationRadius = revelationRadiusGround;
            currentInnerRadius = innerRadiusGround;
        }
        else
        {
            currentRevelationRadius = revelationRadiusBuried;
            currentInnerRadius = innerRadiusBuried;
        }
    }

    public void RemoveSelf()
    {
        Destroy(gameObject);
    }

    public virtual RGD_TreasurePoint_Networked GetSave()
    {
        return new RGD_TreasurePoint_Networked(this);
    }

    public override RGD Serialize_Save()
    {
        return new RGD_TreasurePoint(RGDType.TreasurePoint, RGDSortingOrder.TreasurePoints, this);
    }

	#region Network
	public void SendNetworkProgressExcevation(int amount)
    {
        Message_TreasurePoint_Excevate msg = new Message_TreasurePoint_Excevate(Messages.TreasurePoint_Excevate, network.NetworkIDManager, ObjectIndex, amount);

        // On a client nothing is applied locally; the change arrives later through the host's
        // broadcast.
        if (Dravelin_Network.IsHost)
        {
            // The host applies the delta itself, then sends the resulting absolute progress so
            // other peers set rather than add.
            ProgressExcevation(amount);

            msg.exceAmount = currentExcevationProgress;
            network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
            network.SendP2P(network.HostID, msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public void SendNetworkRevealTreasure()
    {
        Message_TreasurePoint_Reveal msg = new Message_TreasurePoint_Reveal(Messages.TreasurePoint_Reveal, network.NetworkIDManager, ObjectIndex, true);

        if (Dravelin_Network.IsHost)
        {
            // Only the host sets the flag right away; a client's flag changes when the host relays
            // the message.
            isRevealedViaDetector = true;
            network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
            network.SendP2P(network.HostID, msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public void SendNetworkMoveChest(Vector3 position, Vector3 upDirection)
    {
        Message_TreasurePoint_Move msg = new Message_TreasurePoint_Move(Messages.TreasurePoint_Move, network.NetworkIDManager, ObjectIndex, position, upDirection);

        if (Dravelin_Network.IsHost)
        {
            // The host moves before broadcasting; clients move when the relay arrives.
            MoveToPosition(position, upDirection);
            network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
            network.SendP2P(network.HostID, msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.TreasurePoint_Excevate:
                Message_TreasurePoint_Excevate message_TreasurePoint_Excevate = msg as Message_TreasurePoint_Excevate;
                if(message_TreasurePoint_Excevate != null)
                {
                    if (Dravelin_Network.IsHost)
                    {
                        // Example: host progress 2 and a client sends 1: the host reaches 3,
                        // rewrites exceAmount to 3 and returns true; receiving clients then set 3
                        // through the else branch.
                        ProgressExcevation(message_TreasurePoint_Excevate.exceAmount);
                        message_TreasurePoint_Excevate.exceAmount = currentExcevationProgress;
                        return true; //repost
                    }
                    else
                        SetExcevationProgress(message_TreasurePoint_Excevate.exceAmount);
                }
                // Also reached when the cast fails, without calling base.
                return false;

            case Messages.TreasurePoint_Reveal:
                Message_TreasurePoint_Reveal message_TreasurePoint_Reveal = msg as Message_TreasurePoint_Reveal;
                if (message_TreasurePoint_Reveal != null)
                {
                    isRevealedViaDetector = message_TreasurePoint_Reveal.reveal;
                    // True only on the host, which relays the reveal; clients stop here.
                    return Dravelin_Network.IsHost;
                }
                // A failed cast breaks out to base.Deserialize.
                break;

            case Messages.TreasurePoint_Move:
                Message_TreasurePoint_Move message_TreasurePoint_Move = msg as Message_TreasurePoint_Move;
                if (message_TreasurePoint_Move != null)
                {
                    // Goes through MoveToPosition, so the upside-down check also applies to
                    // relayed moves.
                    MoveToPosition(message_TreasurePoint_Move.Position, message_TreasurePoint_Move.UpDirection);
                    return Dravelin_Network.IsHost;
                }
                break;

            default:
                return base.Deserialize(msg, remoteID);
        }

        return base.Deserialize(msg, remoteID);
    }
    #endregion
}
