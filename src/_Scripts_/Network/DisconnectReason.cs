public enum DisconnectReason
{
    SelfDisconnected,
    HostDisconnected,
    Timeout
}
