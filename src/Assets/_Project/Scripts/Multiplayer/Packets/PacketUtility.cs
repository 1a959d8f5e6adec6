/*
 * Wraps messages into packets for Steam peer-to-peer sending. Packet records whether it holds one
 * message or many, and both subclasses also record the Steam send type. These enums are kept in
 * byte fields and converted through properties, so their values must fit in a byte.
 */
using System;

[Serializable]
public class Packet
{
    public byte t;

    public PacketType PacketType
    {
        get
        {
            return (PacketType)t;
        }
        set
        {
            t = (byte)value;
        }
    }
}

[Serializable]
public class Packet_Single : Packet
{
    public byte e;

    public Packet_Single(Steamworks.EP2PSend sendType)
    {
        SendType = sendType;
        PacketType = PacketType.Single;
    }

    /// <summary>
    /// Each constructor stamps PacketType itself, so a Packet_Single always reports Single
    /// whichever constructor is used.
    /// </summary>
    public Packet_Single(Steamworks.EP2PSend sendType, Message message)
    {
        SendType = sendType;
        this.message = message;
        PacketType = PacketType.Single;
    }

    public Steamworks.EP2PSend SendType
    {
        get
        {
            return (Steamworks.EP2PSend)e;
        }
        set
        {
            e = (byte)value;
        }
    }

    public Message message;
}

[Serializable]
public class Packet_Multiple : Packet
{
    public byte e;

    public Packet_Multiple(Steamworks.EP2PSend sendType)
    {
        SendType = sendType;
        PacketType = PacketType.Multiple;
    }

    public Steamworks.EP2PSend SendType
    {
        get
        {
            return (Steamworks.EP2PSend)e;
        }
        set
        {
            e = (byte)value;
        }
    }

    /// <summary>
    /// The constructor does not set this array; it stays null until assigned.
    /// </summary>
    public Message[] messages;
}
