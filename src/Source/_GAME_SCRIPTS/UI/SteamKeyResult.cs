public enum SteamKeyResult
{
    Valid,
    NoMatch,
    NoKeysAvailable,
    WrongFormat,
    Error
}
