public enum HairStyle
{
    None,
    Full
}
