public enum BuffType
{
    None,
    Poison,
    Heal
}
