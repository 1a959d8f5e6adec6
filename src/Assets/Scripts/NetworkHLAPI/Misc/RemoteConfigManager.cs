/*
 * Keeps one Unity Remote Config manager alive, starts a config fetch on Awake and marks
 * hasRecievedCallBack once a fetch answers from the remote origin. A user counts as a developer
 * when the fetched app config holds a non-empty string under their Steam ID text, and each such ID
 * is added once to validDevIds.
 */
using System.Collections.Generic;
using Steamworks;
using Unity.RemoteConfig;
using UnityEngine;

public partial class RemoteConfigManager : MonoBehaviour
{
    public static List<CSteamID> validDevIds = new List<CSteamID>();
    public static RemoteConfigManager instance = null;
    public static bool hasRecievedCallBack = false;

    private static Dravelin_Network network = null;
    private static bool initialized = false;

    private void Awake()
    {
        // The static flag lets only the first instance run; later copies remove just this
        // component and never fetch.
        if(initialized)
        {
            Destroy(this);
            return;
        }

        instance = this;
        initialized = true;
        ConfigManager.FetchConfigs(new userAttributes(), new appAttributes());
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        ConfigManager.FetchCompleted += ApplyUserStatus; // Apply results once configs are fetched
    }

    private void OnDestroy()
    {
        ConfigManager.FetchCompleted -= ApplyUserStatus;
    }

    public static bool ExternalLocalUserIsDevCheck(CSteamID id)
    {
        // Starts a new fetch, but the check below reads the app config already held rather than
        // waiting for FetchCompleted.
        ConfigManager.FetchConfigs(new userAttributes(), new appAttributes());
        return CheckIfUserIsDev(id);
    }

    public static bool CheckIfUserIsDev(CSteamID id)
    {
        string steamIDValue = ConfigManager.appConfig.GetString(id.ToString());
        bool isDev = false;

        if (steamIDValue != string.Empty)
        {
            isDev = true;
            if (!validDevIds.Contains(id))
                validDevIds.Add(id);
        }

        return isDev;
    }

    static void ApplyUserStatus(ConfigResponse response)
    {
        switch (response.requestOrigin)
        {
            case ConfigOrigin.Default:
                break;

            case ConfigOrigin.Cached:
                break;

            case ConfigOrigin.Remote:
                hasRecievedCallBack = true;
                break;
        }
    }
}
