using System.Collections;
using UltimateWater;
using UnityEngine;

public class GameManager : SingletonGeneric<GameManager>
{
    public const float OceanBottom = -35f;

    public static GameMode GameMode { get; set; }
    public static bool IsInNewGame = true;
    public static bool QuickStartGame { get; private set; }
    public static bool IsLeavingGame;
    public static bool IsQuittingGame;
    public static bool FriendlyFire;
    public static float TimePlayed;
    public static string Password = string.Empty;

    public static bool HasPassword => !string.IsNullOrEmpty(Password);

    public Transform lockedPivot;
    public Transform raftFollowParent;
    public Transform buoyancyPivot;
    public Buoyancy buoyancy;
    public Water water;

    protected override void Awake()
    {
        base.Awake();
        QuickStartGame = !Dravelin_Network.InMenuScene;
    }

    private void Start()
    {
        StartCoroutine(StartGame());
    }

    private IEnumerator StartGame()
    {
        yield return null;

        if (Dravelin_Network.IsHost && !IsInNewGame)
        {
            ComponentManager<SaveAndLoad>.Value.RestoreGame();
        }
        else if (Dravelin_Network.IsHost)
        {
            ComponentManager<PlayerInventory>.Value.GiveStartingItems();
        }

        ComponentManager<Dravelin_Network>.Value.gameManagerStartCalled = true;
    }

    private void Update()
    {
        TimePlayed += Time.deltaTime;
    }

    private void OnApplicationQuit()
    {
        IsQuittingGame = true;
    }
}
