public enum WellBeing
{
    Bad,
    Normal,
    Good
}
