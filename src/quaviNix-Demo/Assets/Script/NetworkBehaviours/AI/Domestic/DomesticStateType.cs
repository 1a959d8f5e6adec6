public enum DomesticStateType
{
    Raft,
    Landmark,
    Water
}
