public enum PacketType : byte
{
    Single,
    Multiple
}
