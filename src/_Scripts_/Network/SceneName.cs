public enum SceneName
{
    None,
    Lobby,
    Exit
}
