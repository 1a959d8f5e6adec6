public enum ParentType
{
	None,
	LockedPivot
}
