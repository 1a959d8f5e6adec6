public enum GameMode
{
    Normal,
    Creative,
    Peaceful
}
