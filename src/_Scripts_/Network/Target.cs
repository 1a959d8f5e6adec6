public enum Target
{
    Everyone,
    Other
}
