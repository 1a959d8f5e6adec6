public enum NavCheckType
{
	BEFORE,
	AFTER
}
