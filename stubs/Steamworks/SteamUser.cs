// Stand-in for Steam's user, friends, apps and stats: identity and friends from environment variables, presence in memory, stats in a local JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Steamworks
{
    public static class SteamUser
    {
        private const ulong DefaultSteamID = 76561198000000001UL;

        public static CSteamID GetSteamID()
        {
            ulong id;
            return new CSteamID(ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_ID"), out id) && id != 0 ? id : DefaultSteamID);
        }
    }

    public static class SteamFriends
    {
        private static readonly Dictionary<string, string> presence = new Dictionary<string, string>();

        public static int GetSmallFriendAvatar(CSteamID steamIDFriend)
        {
            return 0;
        }

        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_NAME");
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend == SteamUser.GetSteamID())
            {
                return GetPersonaName();
            }
            return SteamNetworking.NameOf(steamIDFriend.m_SteamID) ?? "Player " + steamIDFriend;
        }

        public static EFriendRelationship GetFriendRelationship(CSteamID steamIDFriend)
        {
            string friends = Environment.GetEnvironmentVariable("STEAM_FRIENDS") ?? string.Empty;
            return Array.IndexOf(friends.Split(',', StringSplitOptions.TrimEntries), steamIDFriend.ToString()) >= 0 ? EFriendRelationship.k_EFriendRelationshipFriend : EFriendRelationship.k_EFriendRelationshipNone;
        }

        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            if (string.IsNullOrEmpty(pchValue))
            {
                presence.Remove(pchKey);
            }
            else
            {
                presence[pchKey] = pchValue;
            }
            Changed();
            return true;
        }

        public static string GetFriendRichPresence(CSteamID steamIDFriend, string pchKey)
        {
            string value;
            return steamIDFriend == SteamUser.GetSteamID() && presence.TryGetValue(pchKey, out value) ? value : string.Empty;
        }

        public static void ClearRichPresence()
        {
            presence.Clear();
            Changed();
        }

        private static void Changed()
        {
            SteamAPI.Post(new FriendRichPresenceUpdate_t { m_steamIDFriend = SteamUser.GetSteamID() });
        }
    }

    public static class SteamApps
    {
        public static int GetAppBuildId() => 1;
    }

    public static class SteamUserStats
    {
        private class Data
        {
            public Dictionary<string, double> Stats { get; set; } = new Dictionary<string, double>();
            public List<string> Achievements { get; set; } = new List<string>();
        }

        private static Data data;
        private static ulong owner;

        private static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("RAFT_DATA_PATH");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Raft");
                }
                return Path.Combine(folder, "steam_stats_" + owner + ".json");
            }
        }

        private static Data Current
        {
            get
            {
                ulong id = SteamUser.GetSteamID().m_SteamID;
                if (data == null || owner != id)
                {
                    owner = id;
                    string path = FilePath;
                    data = File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) ?? new Data() : new Data();
                }
                return data;
            }
        }

        public static bool RequestCurrentStats()
        {
            data = null;
            Data loaded = Current;
            SteamAPI.Post(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            return loaded != null;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            double value;
            Current.Stats.TryGetValue(pchName, out value);
            pData = (int)value;
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            Current.Stats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            Current.Stats[pchName] = fData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = Current.Achievements.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!Current.Achievements.Contains(pchName))
            {
                Current.Achievements.Add(pchName);
            }
            return true;
        }

        public static bool StoreStats()
        {
            Data current = Current;
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(current, new JsonSerializerOptions { WriteIndented = true }));
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            Current.Stats.Clear();
            if (bAchievementsToo)
            {
                Current.Achievements.Clear();
            }
            return StoreStats();
        }
    }

    public static class SteamUtils
    {
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = 0;
            pnHeight = 0;
            return false;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            return false;
        }
    }
}
