using System;
using UnityEngine;

public static class GameModeValueManager
{
    private static SO_GameModeValue[] gameModeValues;

    public static bool IsPlayerInvurnerable => GameManager.GameMode == GameMode.Creative;

    public static void SelectCurrentGameMode(GameMode gameMode)
    {
        GameManager.GameMode = gameMode;
    }

    public static SO_GameModeValue GetCurrentGameModeValue()
    {
        if (gameModeValues == null)
        {
            gameModeValues = Resources.LoadAll<SO_GameModeValue>("GameModeValues");
        }
        return Array.Find(gameModeValues, value => value.gameMode == GameManager.GameMode);
    }
}
