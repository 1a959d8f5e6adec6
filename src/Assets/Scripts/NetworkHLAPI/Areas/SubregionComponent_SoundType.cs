public enum SubregionComponent_SoundType
{
    None,
    Island,
    Cave
}
