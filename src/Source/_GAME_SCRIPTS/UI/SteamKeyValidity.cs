using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class SteamKeyValidity : MonoBehaviour
{
    private static readonly Regex keyFormat = new Regex("^[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}$");

    [SerializeField] private List<string> validKeys = new List<string>();

    public SteamKeyResult CheckKey(string key)
    {
        if (key == null)
        {
            return SteamKeyResult.Error;
        }

        key = key.Trim().ToUpperInvariant();
        if (!keyFormat.IsMatch(key))
        {
            return SteamKeyResult.WrongFormat;
        }

        if (validKeys.Count == 0)
        {
            return SteamKeyResult.NoKeysAvailable;
        }

        return validKeys.Contains(key) ? SteamKeyResult.Valid : SteamKeyResult.NoMatch;
    }
}
