public enum SeagullParentEnum
{
    None,
    RaftFollow,
    LockedPivot
}
