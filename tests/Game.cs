// Starts the program as Host does, once for the whole test run, and drives its player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game+StartFirst", "Tests")]

public static class Game
{
    private static bool started;

    /// <summary>The errors and exceptions the game logged since the last Load.</summary>
    public static readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

    /// <summary>The seed of the world's random draws at each scene load, so that each test starts from the same state.</summary>
    private const int Seed = 1;

    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "raft-tests-" + Environment.ProcessId);

    /// <summary>Loads the scene as the player does (registering the scenes the first time) and runs its first frames.</summary>
    public static void Load(string scene, int frames = 5, GameMode mode = GameMode.Normal)
    {
        if (!started)
        {
            started = true;
            Environment.SetEnvironmentVariable("RAFT_DATA_PATH", DataPath);
            Scenes.Register();
            // The radio's digits are drawn once a run, as the first scene touches them; drawn here, no test's seeded draws depend on the tests before it.
            _ = RecieverFrequency.AllFrequencies;
            Application.logMessageReceived += (message, stackTrace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    Errors.Add(message);
                }
            };
        }
        Errors.Clear();
        NewRun(scene, mode);
        UnityEngine.Random.InitState(Seed);
        SceneManager.LoadScene(scene);
        Frames(frames);
    }

    /// <summary>As a new run would: the game the last test left running ends, and started on MainScene, the persistent
    /// network hosts a new single-player game again, as Dravelin_Network.OnEnable does at the program's start.</summary>
    private static void NewRun(string scene, GameMode mode)
    {
        GameManager.GameMode = mode;
        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        if (network == null)
        {
            return;
        }
        Time.timeScale = 1f;
        if (network.IsConnectedToHost)
        {
            network.LeaveGame(DisconnectReason.SelfDisconnected, SceneName.None, false);
            Seconds(0.2f);
        }
        if (scene == Scenes.MainScene)
        {
            GameManager.IsInNewGame = true;
            network.HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        }
    }

    /// <summary>Leaves the running game and hosts the saved one again, as loading it from the menu does.</summary>
    public static void Reload()
    {
        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        network.LeaveGame(DisconnectReason.SelfDisconnected, SceneName.None, false);
        Seconds(0.2f);
        GameManager.IsInNewGame = false;
        network.HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        UnityEngine.Random.InitState(Seed);
        SceneManager.LoadScene(Scenes.MainScene);
    }

    /// <summary>Runs MenuTests.AtTheStart before the other tests, as the program starts, and the rest in xunit's order.</summary>
    public class StartFirst : ITestCollectionOrderer
    {
        private readonly ITestCollectionOrderer order = new DefaultTestCollectionOrderer();

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return order.OrderTestCollections(collections).OrderBy(c => c.DisplayName.EndsWith(nameof(MenuTests.AtTheStart)) ? 0 : 1);
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }

    public static void Seconds(float seconds)
    {
        Frames(Mathf.CeilToInt(seconds / Engine.FrameTime));
    }

    /// <summary>Presses the key for a frame (held the given game time longer), then lets it go.</summary>
    public static void Press(KeyCode key, float seconds = 0f)
    {
        Input.SetKey(key, true);
        Frames(1);
        Seconds(seconds);
        Input.SetKey(key, false);
        Frames(1);
    }

    /// <summary>Turns the local player's view onto the target's collider (or its position) with the mouse axes, as a player
    /// aims, and lets the mouse rest a moment once the view has settled on it.</summary>
    public static void AimAt(Component target)
    {
        Collider collider = target.GetComponent<Collider>();
        AimAt(() => collider != null ? collider.bounds.center : target.transform.position);
        Frames(2);
    }

    public static void AimAt(Func<Vector3> Point)
    {
        Player player = ComponentManager<Dravelin_Network>.Value.GetLocalPlayer().GetComponent<Player>();
        Transform camera = Network_Player.LocalPlayerCameraTransform;
        for (int flick = 0; flick < 6 && Vector3.Angle(camera.forward, Point() - camera.position) > 0.5f; flick++)
        {
            Vector3 look = Quaternion.LookRotation(Point() - camera.position).eulerAngles;
            Input.SetAxis("Mouse X", Mathf.DeltaAngle(camera.eulerAngles.y, look.y) / player.mouseLookXScript.Sensitivity);
            Input.SetAxis("Mouse Y", -Mathf.DeltaAngle(camera.eulerAngles.x, look.x) / player.mouseLookYScript.Sensitivity);
            Frames(1);
            Input.SetAxis("Mouse X", 0f);
            Input.SetAxis("Mouse Y", 0f);
            Quaternion last;
            int settle = 0;
            do
            {
                last = camera.rotation;
                Frames(1);
            }
            while (Quaternion.Angle(last, camera.rotation) > 0.01f && ++settle < 60);
        }
    }

    /// <summary>Aims at the target and presses the key (held the given game time longer).</summary>
    public static void Use(Component target, KeyCode key = KeyCode.E, float seconds = 0f)
    {
        AimAt(target);
        Press(key, seconds);
    }

    /// <summary>Gives the player the item and selects it on the hotbar with its number key.</summary>
    public static void Hold(Network_Player player, string item)
    {
        player.Inventory.AddItem(item, 1);
        Press(KeyCode.Alpha1 + Array.FindIndex(player.Inventory.hotbar.GetComponentsInChildren<Slot>(), s => s.HasValidItemInstance() && s.itemInstance.UniqueName == item));
    }

    /// <summary>Puts the materials of the item's recipe into the player's inventory.</summary>
    public static void GiveMaterials(Network_Player player, string item)
    {
        foreach (CostMultiple cost in ItemManager.GetItemByName(item).settings_recipe.NewCost)
        {
            player.Inventory.AddItem(cost.items[0].UniqueName, cost.amount);
        }
    }

    /// <summary>Builds the item as a player does: a placeable is held on the hotbar; any other block is chosen with the hammer in
    /// the build menu (RMB held, its category and entry pointed at, RMB let go). Then the player aims at the point of the surface
    /// where it goes (a point of the raft's locked pivot) and clicks. Returns the block placed, or null when none was.</summary>
    public static Block Build(Network_Player player, string item, Vector3 localPoint)
    {
        if (ItemManager.GetItemByName(item).settings_buildable.Placeable)
        {
            Hold(player, item);
        }
        else
        {
            if (player.Inventory.GetSelectedHotbarItem()?.UniqueName != "Hammer")
            {
                Hold(player, "Hammer");
            }
            Input.SetKey(KeyCode.Mouse1, true);
            Frames(1);
            foreach (BuildMenuItem_SelectMainCategory category in UnityEngine.Object.FindObjectsOfType<BuildMenuItem_SelectMainCategory>())
            {
                Transform entry = category.transform.Find("Blocks/Select" + item);
                if (entry != null)
                {
                    ExecuteEvents.Execute(category.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
                    ExecuteEvents.Execute(entry.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
                }
            }
            Input.SetKey(KeyCode.Mouse1, false);
            Frames(1);
        }
        AimAt(() => GameManager.Singleton.lockedPivot.TransformPoint(localPoint));
        int count = BlockCreator.GetPlacedBlocks().Count;
        Press(KeyCode.Mouse0);
        return BlockCreator.GetPlacedBlocks().Count > count ? BlockCreator.GetPlacedBlocks()[^1] : null;
    }

    /// <summary>Puts the raft 100 m from the chunk point that holds the landmark (or, while none does, the nearest one).</summary>
    public static void SailToTheLandmarkOrNearestChunkPoint(Transform raft)
    {
        ChunkPoint point = ComponentManager<ChunkManager>.Value.ChunkPoints.OrderBy(p => p.landmark == null).ThenBy(p => p.worldPosition.DistanceXZ(raft.position)).First();
        raft.position = point.worldPosition + new Vector3(100f, 0f, 0f);
    }
}
