public enum QuestType
{
    None,
    RadioTowerReached,
    MamaBearLurePlaced,
    MamaBearKilled
}
