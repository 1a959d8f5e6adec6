public static class SteamKeyJumper
{
    public static string STEAMKEY = string.Empty;
}
