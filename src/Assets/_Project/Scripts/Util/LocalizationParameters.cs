using Steamworks;

public static class LocalizationParameters
{
    public static string itemX = string.Empty;
    public static CSteamID remoteSteamID;
    public static string mainMenuRaftBuiltByName = string.Empty;

    public static string ApplyParameters(string translation)
    {
        if (string.IsNullOrEmpty(translation) || !translation.Contains("{["))
        {
            return translation;
        }

        return translation.Replace("{[itemX]}", itemX)
                          .Replace("{[remoteSteamID]}", SteamFriends.GetFriendPersonaName(remoteSteamID))
                          .Replace("{[mainMenuRaftBuiltByName]}", mainMenuRaftBuiltByName);
    }
}
