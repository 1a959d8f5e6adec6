// Stand-in for Unity Remote Config: a fetch completes at once with the default, empty configuration, so every key reads its default.
using System;

namespace Unity.RemoteConfig
{
    public enum ConfigOrigin
    {
        Default,
        Cached,
        Remote
    }

    public enum ConfigRequestStatus
    {
        None,
        Failed,
        Success,
        Pending
    }

    public struct ConfigResponse
    {
        public ConfigOrigin requestOrigin;
        public ConfigRequestStatus status;
    }

    public class RuntimeConfig
    {
        public bool HasKey(string key)
        {
            return false;
        }

        public string GetString(string key, string defaultValue = "")
        {
            return defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return defaultValue;
        }

        public string GetJson(string key, string defaultValue = "{}")
        {
            return defaultValue;
        }
    }

    public static class ConfigManager
    {
        public static readonly RuntimeConfig appConfig = new RuntimeConfig();

        public static event Action<ConfigResponse> FetchCompleted;

        public static void FetchConfigs<TUser, TApp>(TUser userAttributes, TApp appAttributes)
        {
            FetchCompleted?.Invoke(new ConfigResponse { requestOrigin = ConfigOrigin.Default, status = ConfigRequestStatus.Success });
        }
    }
}
