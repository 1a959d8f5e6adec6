/*
 * Defines the serializable message bodies sent over the network, each tagged with a Messages type
 * and carrying only plain values. Enum and Steam ID values are kept in primitive fields such as
 * short, uint and ulong, and properties or getters convert them back. Subclasses add payloads by
 * layering constructors. The network-behaviour family records the sending behaviour's object and
 * behaviour indexes, and its subclasses can add a network ID, a Steam ID or a vector.
 */
using System;
using UnityEngine;

[Serializable]
public class Message
{
    /// <summary>
    /// Leaves t at 0, so Type reads as (Messages)0 until a subclass or caller sets it.
    /// </summary>
    public Message()
    {

    }

    public Message(Messages type)
    {
        Type = type;
    }

    /// <summary>
    /// Backing field for Type. The enum is stored as a short, so its values must fit in a short for
    /// Type to round-trip exactly.
    /// </summary>
    public short t;

    public Messages Type
    {
        get
        {
            return (Messages)t;
        }
        set
        {
            t = (short)value;
        }
    }
}

[Serializable]
/// <summary>Message carrying the time it was sent</summary>
public class Message_PingPong: Message
{
    /// <summary>
    /// Sets Type directly instead of chaining to Message(Messages), so the parameterless base
    /// constructor runs first. timeSent defaults to 0 when the caller omits it.
    /// </summary>
    public Message_PingPong(Messages type, float timeSent = 0)
    {
        Type = type;
        this.timeSent = timeSent;
    }

    public float timeSent;
}

[Serializable]
/// <summary>Message containing a Steam ID</summary>
public class Message_SteamID : Message
{
    /// <summary>
    /// Keeps only the raw 64-bit value of the Steam ID; GetCSteamID rebuilds the struct when it is
    /// needed.
    /// </summary>
    public Message_SteamID(Messages type, Steamworks.CSteamID id)
    {
        Type = type;
        this.id = id.m_SteamID;
    }

    public ulong id;

    public Steamworks.CSteamID GetCSteamID()
    {
        return (Steamworks.CSteamID)id;
    }
}

[Serializable]
/// <summary>Message containing a network operation result</summary>
public class Message_Result : Message
{
    public Message_Result(Messages type, bool result)
    {
        Type = type;
        this.result = result;
    }

    public bool result;
}

[Serializable]
/// <summary>Message containing a network operation result - for network behaviour</summary>
public class Message_NetworkResult : Message_NetworkBehaviour
{
    /// <summary>
    /// Chains through Message_NetworkBehaviour, so the message carries the behaviour's object and
    /// behaviour indexes alongside result.
    /// </summary>
    public Message_NetworkResult(Messages type, MonoBehaviour_Network behaviour, bool result) : base(type, behaviour)
    {
        this.result = result;
    }

    public bool result;
}

[Serializable]
public class Message_WorlInfo : Message
{
    /// <summary>
    /// The world ID travels as text from Guid.ToString(). friendlyFire is read from GameManager
    /// when the message is built, so it holds the setting at send time, not at receipt.
    /// </summary>
    public Message_WorlInfo(Messages type, Guid guid) : base(type)
    {
        worldGuid = guid.ToString();
        friendlyFire = GameManager.FriendlyFire;
    }

    public string worldGuid;
    public bool friendlyFire;
}

/// <summary>Message sent to disconnect a player from the server</summary>
[Serializable]
public class Message_DisconnectNotify : Message_SteamID
{
    /// <summary>
    /// Reuses Message_SteamID for Type and the player ID, then adds the reason and the saveGame
    /// flag.
    /// </summary>
    public Message_DisconnectNotify(Messages type, Steamworks.CSteamID id, DisconnectReason disconnectReason, bool saveGame) : base(type, id)
    {
        this.disconnectReason = disconnectReason;
        this.saveGame = saveGame;
    }

    public DisconnectReason disconnectReason;
    public bool saveGame;
}

[Serializable]
/// <summary>Message sent when a player attempts to connect to the server</summary>
public class Message_InitiateConnection : Message
{
    /// <summary>
    /// appBuildID and password are stored exactly as given; nothing here checks them.
    /// </summary>
    public Message_InitiateConnection(Messages type, int appBuildID, string password) : base(type)
    {
        this.appBuildID = appBuildID;
        this.password = password;
    }

    public int appBuildID;
    public string password;
}

[Serializable]
/// <summary>Message containing the result of a connection attempt</summary>
public class Message_InitiateConnectionResult : Message
{
    public InitiateResult result;
    public GameMode gameMode;

    /// <summary>
    /// Like the ping message, this sets Type itself rather than through the base constructor.
    /// </summary>
    public Message_InitiateConnectionResult(Messages type, InitiateResult result, GameMode gameMode)
    {
        Type = type;
        this.result = result;
        this.gameMode = gameMode;
    }
}

[Serializable]
/// <summary>Message sent when a player joins the game / Lobby</summary>
public class Message_PlayerJoined : Message
{
    public Message_PlayerJoined(Messages type, RGD_Settings_Character characterSettings) : base(type)
    {
        this.characterSettings = characterSettings;
    }

    public RGD_Settings_Character characterSettings;
}

[Serializable]
/// <summary>Message containing a network behaviour</summary>
public class Message_NetworkBehaviour : Message
{
    /// <summary>
    /// Copies the two indexes out of the behaviour at construction, so the message identifies its
    /// target by number instead of holding a reference. behaviour must not be null.
    /// </summary>
    public Message_NetworkBehaviour(Messages type, MonoBehaviour_Network behaviour) : base(type)
    {
        ObjectIndex = behaviour.ObjectIndex;
        BehaviourIndex = behaviour.BehaviourIndex;
    }

    /// <summary>
    /// Short-named field backing ObjectIndex; b and n follow the same pattern for BehaviourIndex
    /// and NetworkID_ObjectIndex.
    /// </summary>
    public uint o;

    public uint ObjectIndex
    {
        get
        {
            return o;
        }
        set
        {
            o = value;
        }
    }

    public uint b;

    public uint BehaviourIndex
    {
        get
        {
            return b;
        }
        set
        {
            b = value;
        }
    }
}

[Serializable]
/// <summary>Message containing network behaviour and a network ID</summary>
public class Message_NetworkBehaviour_ID : Message_NetworkBehaviour
{
    /// <summary>
    /// Adds a second object index on top of the behaviour's own. Callers pass the index of the
    /// object the message concerns, which need not match the sending behaviour's ObjectIndex.
    /// </summary>
    public Message_NetworkBehaviour_ID(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex) : base(type, behaviour)
    {
        NetworkID_ObjectIndex = networkID_ObjectIndex;
    }

    public uint n;

    public uint NetworkID_ObjectIndex
    {
        get
        {
            return n;
        }
        set
        {
            n = value;
        }
    }
}

[Serializable]
/// <summary>Message containing network behaviour, a network ID and a Vector3</summary>
public class Message_NetworkBehaviour_ID_Vector3 : Message_NetworkBehaviour_ID
{
    public Message_NetworkBehaviour_ID_Vector3(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Vector3 value) : base(type, behaviour, networkID_ObjectIndex)
    {
        // The Vector3 is copied into a SerializableVector3 instead of being stored directly.
        Vector = new SerializableVector3(value);
    }

    public SerializableVector3 Vector;
}

[Serializable]
/// <summary>Message containing network behaviour and a Steam ID</summary>
public class Message_NetworkBehaviour_SteamID : Message_NetworkBehaviour
{
    /// <summary>
    /// The two constructors accept either a raw ulong or a CSteamID. Both store the same private
    /// ulong, which SteamID converts back.
    /// </summary>
    public Message_NetworkBehaviour_SteamID(Messages type, MonoBehaviour_Network behaviour, ulong steamID) : base(type, behaviour)
    {
        this.steamID = steamID;
    }

    public Message_NetworkBehaviour_SteamID(Messages type, MonoBehaviour_Network behaviour, Steamworks.CSteamID steamID) : base(type, behaviour)
    {
        this.steamID = steamID.m_SteamID;
    }

    /// <summary>
    /// Unlike the public fields in these classes, this value can only be read through the read-only
    /// SteamID property.
    /// </summary>
    private ulong steamID;

    public Steamworks.CSteamID SteamID
    {
        get
        {
            return (Steamworks.CSteamID)steamID;
        }
    }
}

[Serializable]
/// <summary>Message containing network behaviour, a network ID and a Steam ID</summary>
public class Message_NetworkBehaviour_ID_SteamID : Message_NetworkBehaviour_ID
{
    /// <summary>
    /// Same pair of Steam ID constructors as Message_NetworkBehaviour_SteamID, but built on the
    /// network-ID message, so all three identifiers are carried.
    /// </summary>
    public Message_NetworkBehaviour_ID_SteamID(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, ulong steamID) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.steamID = steamID;
    }

    public Message_NetworkBehaviour_ID_SteamID(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Steamworks.CSteamID steamID) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.steamID = steamID.m_SteamID;
    }

    private ulong steamID;

    public Steamworks.CSteamID SteamID
    {
        get
        {
            return (Steamworks.CSteamID)steamID;
        }
    }
}
