public enum QuestItemType
{
    Tangaroa_Token,
    Tangaroa_Tape
}
