using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    private static Network_Player Player => ComponentManager<Dravelin_Network>.Value.GetLocalPlayer();

    private static Transform landmark;

    /// <summary>Loads a peaceful game (its boars stay tame), sails to the landmark until it spawns and takes the player off the raft.</summary>
    private static void Load()
    {
        Game.Load(Scenes.MainScene, mode: GameMode.Peaceful);
        Landmark spawned = WorldManager.AllLandmarks.Single();
        Game.SailToTheLandmarkOrNearestChunkPoint(ComponentManager<Raft>.Value.transform);
        for (int i = 0; i < 200 && !spawned.isSpawned; i++)
        {
            Game.Frames(1);
        }
        landmark = spawned.transform;
        Player.transform.SetParent(null);
    }

    private static T Find<T>(string path) where T : Component => landmark.Find(path).GetComponent<T>();

    /// <summary>Puts the player's feet on the ground (1 m above the landmark's origin; the root is 0.9 m above the feet) at the
    /// offset from the object, in the object's frame.</summary>
    private static void StandAt(string path, Vector3 offset)
    {
        Vector3 position = landmark.Find(path).TransformPoint(offset);
        Player.transform.position = new Vector3(position.x, landmark.position.y + 1.9f, position.z);
        Game.Frames(2);
    }

    /// <summary>Looks at the interactable (or button) and presses the key.</summary>
    private static void Interact(string path, KeyCode key = KeyCode.E)
    {
        Game.Use(landmark.Find(path), key);
    }

    /// <summary>Stands by the well until the storm's rain has filled it to the amount, then walks out of the rain.</summary>
    private static void RainInTheWell(float amount)
    {
        FillCounter counter = Find<Landmark_WaterWell>("WaterWell").fillCounter;
        StandAt("WaterWell", new Vector3(0f, 0f, 2f));
        for (int i = 0; i < 3000 && counter.CurrentAmount < amount; i++)
        {
            Game.Frames(1);
        }
        Player.transform.position += Vector3.forward * 12f;
    }

    [Fact]
    public void TheClawGrabsOnlyOverItsPrizeTheElevatorRidesBetweenFloorsAndTheCockpitLaunchesOnItsCode()
    {
        Load();
        PickupItem prize = Find<PickupItem>("ClawMachine/Prize");
        StandAt("ClawMachine", new Vector3(0f, 0f, 2f));
        Interact("ClawMachine/Button4");
        Assert.False(prize.canBePickedUp);
        foreach (string button in new[] { "Button1", "Button1", "Button3", "Button4" })
        {
            Interact("ClawMachine/" + button);
        }
        Assert.True(prize.canBePickedUp);
        Assert.True(Vector3.Distance(landmark.Find("ClawMachine/Output").position, prize.transform.position) < 0.01f);
        Game.Use(prize);
        Assert.Equal(3, Player.Inventory.GetItemCount("Plank"));

        Elevator elevator = Find<Elevator>("Elevator");
        StandAt("Elevator", Vector3.zero);
        float floor0 = Player.transform.position.y;
        Interact("Elevator/Cabin/Button0");
        Interact("Elevator/Cabin/Button1");
        Game.Seconds(0.5f);
        Assert.Equal(0, elevator.CurrentFloor);
        Game.Seconds(1.2f);
        Assert.Equal(1, elevator.CurrentFloor);
        Assert.Equal(floor0 + 6f, Player.transform.position.y, 1);
        Assert.Equal("1", landmark.Find("Elevator/Cabin/Display").GetComponent<TMPro.TextMeshPro>().text);
        Assert.True(Find<Animator>("Elevator/Door1").GetBool("Open") && !Find<Animator>("Elevator/Door0").GetBool("Open"));
        Game.Seconds(1f);
        Assert.Equal(floor0 + 6f, Player.transform.position.y, 1);

        Transform cockpit = landmark.Find("CockpitLaunch/Cockpit");
        Vector3 start = cockpit.position;
        StandAt("CockpitLaunch/Keypad", Vector3.right);
        Interact("CockpitLaunch/Keypad/Button2");
        Interact("CockpitLaunch/Keypad/Button4");
        Game.Seconds(1.1f);
        Assert.Equal(start, cockpit.position);
        Interact("CockpitLaunch/Keypad/Button4");
        Interact("CockpitLaunch/Keypad/Button2");
        Game.Seconds(0.5f);
        Assert.True(cockpit.position.y > start.y + 5f);
        Game.Seconds(2f);
        Assert.InRange(cockpit.position.DistanceXZ(start), 11f, 13f);
        Assert.True(cockpit.Find("Flotation").gameObject.activeSelf && cockpit.GetComponent<Animator>().GetBool("Open"));
        Assert.True(AchievementHandler.HasUnlocked(AchievementType.ach_tangaroa_cockpitLaunch));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TokensFromTheBoxBuyATapeFromTheVendingMachineAndTheTapeStopsTheElectrifiedWater()
    {
        Load();
        int spent = AchievementHandler.Stat_player_token_spend_tangaroa;
        GameObject hatch = landmark.Find("VendingMachine/Button9").gameObject;
        StandAt("VendingMachine", new Vector3(0f, 0f, 1.5f));
        Interact("VendingMachine/Tape/Button0");
        Assert.False(hatch.activeSelf);
        StandAt("TokenBox", new Vector3(0f, 0f, 1f));
        Interact("TokenBox");
        Interact("TokenBox");
        Assert.True(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 2) && !QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 3));
        StandAt("VendingMachine", new Vector3(0f, 0f, 1.5f));
        Interact("VendingMachine/Tape/Button0");
        Interact("VendingMachine/Tape/Button0");
        Assert.True(hatch.activeSelf);
        Assert.False(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 2));
        Assert.Equal(spent + 1, AchievementHandler.Stat_player_token_spend_tangaroa);
        Interact("VendingMachine/Button9");
        Assert.False(hatch.activeSelf);
        Assert.True(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Tape, 1));

        TapeChallenge challenge = Find<TapeChallenge>("TapeChallenge");
        ParticleSystem sparks = Find<ParticleSystem>("TapeChallenge/Sparks");
        StandAt("TapeChallenge", new Vector3(0f, 0f, 1f));
        float health = Player.Stats.stat_health.Value;
        bool sparked = false;
        for (int i = 0; i < 100; i++)
        {
            Game.Frames(1);
            sparked |= sparks.isPlaying;
        }
        Assert.True(sparked);
        Assert.True(Player.Stats.stat_health.Value < health);
        Interact("TapeChallenge/Cable");
        Assert.True(challenge.ChallengeComplete);
        Assert.False(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Tape, 1));
        health = Player.Stats.stat_health.Value;
        Game.Seconds(2f);
        Assert.True(Player.Stats.stat_health.Value >= health);
        Assert.False(sparks.isPlaying);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BrunosToolBoardTakesBothToolsAndTheHatchFloodsTheRoomBelow()
    {
        Load();
        StandAt("BrunosToolBoard", new Vector3(0f, 0f, 1f));
        Player.Inventory.AddItem("Hammer", 1);
        Interact("BrunosToolBoard/HammerSlot");
        Interact("BrunosToolBoard/AxeSlot");
        Assert.Equal(0, Player.Inventory.GetItemCount("Hammer"));
        Assert.Equal(1, Find<QuestInteractable>("BrunosToolBoard/HammerSlot").CurrentObjectStateIndex);
        Assert.Equal(0, Find<QuestInteractable>("BrunosToolBoard/AxeSlot").CurrentObjectStateIndex);
        Assert.False(Find<BrunosToolBoard>("BrunosToolBoard").hiddenNoteCollider.enabled);
        Player.Inventory.AddItem("Axe", 1);
        Interact("BrunosToolBoard/AxeSlot");
        Assert.True(Find<BrunosToolBoard>("BrunosToolBoard").hiddenNoteCollider.enabled);
        Assert.True(Find<Animator>("BrunosToolBoard").GetBool("ToolsPlaced") && !landmark.Find("BrunosToolBoard/Shimmer").gameObject.activeSelf);
        Assert.True(AchievementHandler.HasUnlocked(AchievementType.ach_brunosToolboard));

        LandmarkItem_WaterLoggedHatch hatch = Find<LandmarkItem_WaterLoggedHatch>("WaterLoggedHatch");
        Vector3 ladder = hatch.ladderCollider.transform.position;
        StandAt("WaterLoggedHatch", new Vector3(0f, 0f, 1f));
        Interact("WaterLoggedHatch");
        Assert.True(landmark.Find("WaterLoggedHatch/Open").gameObject.activeSelf && landmark.Find("WaterLoggedHatch/Room/WaterPlane").gameObject.activeSelf);
        Assert.False(landmark.Find("WaterLoggedHatch/Room/Drip").gameObject.activeSelf);
        Assert.Equal(5f, Vector3.Distance(ladder, hatch.ladderCollider.transform.position), 3);
        Assert.True(Find<FMODUnity.StudioEventEmitter>("WaterLoggedHatch/Room/HatchWater").IsPlaying());
        Game.Seconds(0.5f);
        Assert.Equal(1f, hatch.fillComponent.CurrentNormalizedValue);
        Assert.Equal(0f, landmark.Find("WaterLoggedHatch/Room/Water/Surface").localPosition.y);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheWellFillsThePlatformSinksUnderThePlayerTheBombHurtsNearbyAndTheTurnedMirrorLeadsTheLaserToItsTarget()
    {
        Load();
        Landmark_WaterWell well = Find<Landmark_WaterWell>("WaterWell");
        RainInTheWell(5f);
        Game.Seconds(0.5f);
        Assert.Equal(5f, well.fillCounter.CurrentAmount);
        Assert.Equal(-2f, landmark.Find("WaterWell/Water/Surface").localPosition.y, 2);
        Assert.True(landmark.Find("WaterWell/DryBottom").gameObject.activeSelf);
        RainInTheWell(10f);
        Assert.False(landmark.Find("WaterWell/DryBottom").gameObject.activeSelf);
        Assert.True(well.pickupInWaterCollider.enabled);

        Transform platform = landmark.Find("JumpPlatform/Platform");
        float top = platform.position.y;
        StandAt("JumpPlatform", Vector3.zero);
        Game.Seconds(1f);
        Assert.True(platform.position.y < top - 1f);
        Assert.True(Find<FMODUnity.StudioEventEmitter>("JumpPlatform/Sinking").IsPlaying());
        Player.transform.position += Vector3.right * 5f;
        Game.Seconds(1.2f);
        Assert.Equal(top, platform.position.y, 3);

        StandAt("Bomb", new Vector3(6f, 0f, 0f));
        float health = Player.Stats.stat_health.Value;
        Interact("Detonator/Button1");
        Game.Seconds(1f);
        Assert.Equal(health, Player.Stats.stat_health.Value);
        StandAt("Bomb", new Vector3(2f, 0f, 0f));
        Interact("Detonator/Button1");
        Game.Seconds(1f);
        Assert.Equal(health - 30f, Player.Stats.stat_health.Value, 0);

        QuestInteractable target = Find<QuestInteractable>("LaserTarget");
        Game.Seconds(0.5f);
        Assert.Equal(0, target.CurrentObjectStateIndex);
        StandAt("Mirror", new Vector3(0f, 0f, -2.2f));
        Interact("Mirror", KeyCode.R);
        Game.Seconds(0.5f);
        Assert.Equal(1, target.CurrentObjectStateIndex);
        Assert.Equal(4, Find<LineRenderer>("Laser").positionCount);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ThePuzzlesStatesAndTheQuestItemsAreSavedAndRestoredWithTheWorld()
    {
        Load();
        StandAt("ClawMachine", new Vector3(0f, 0f, 2f));
        foreach (string button in new[] { "Button1", "Button1", "Button3", "Button4" })
        {
            Interact("ClawMachine/" + button);
        }
        Game.Use(Find<PickupItem>("ClawMachine/Prize"));
        StandAt("TokenBox", new Vector3(0f, 0f, 1f));
        Interact("TokenBox");
        StandAt("VendingMachine", new Vector3(0f, 0f, 1.5f));
        Interact("VendingMachine/Tape/Button0");
        StandAt("ChallengePipe", new Vector3(0f, 0f, 1f));
        Interact("ChallengePipe", KeyCode.R);
        StandAt("WaterLoggedHatch", new Vector3(0f, 0f, 1f));
        Interact("WaterLoggedHatch");
        RainInTheWell(4f);
        StandAt("CockpitLaunch/Keypad", Vector3.right);
        Interact("CockpitLaunch/Keypad/Button4");
        Interact("CockpitLaunch/Keypad/Button2");
        StandAt("Elevator", Vector3.zero);
        Interact("Elevator/Cabin/Button1");
        Game.Seconds(2.5f);
        Vector3 cockpit = landmark.Find("CockpitLaunch/Cockpit").localPosition;
        SaveAndLoad.CurrentGameFileName = "Puzzle world";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);

        Game.Reload();
        Game.Seconds(0.5f);
        landmark = WorldManager.AllLandmarks.Single().transform;
        Assert.True(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 1) && !QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 2));
        Assert.Equal(1, Find<QuestInteractable>("TokenBox").CurrentObjectStateIndex);
        Assert.True(landmark.Find("VendingMachine/Button9").gameObject.activeSelf);
        Assert.Equal(90f, landmark.Find("ChallengePipe/Model").localEulerAngles.y, 1);
        Assert.True(landmark.Find("WaterLoggedHatch/Room/WaterPlane").gameObject.activeSelf);
        Assert.Equal(1f, Find<LandmarkItem_WaterLoggedHatch>("WaterLoggedHatch").fillComponent.CurrentNormalizedValue);
        Assert.False(landmark.Find("ClawMachine/Prize").gameObject.activeSelf);
        StandAt("ClawMachine", new Vector3(0f, 0f, 2f));
        Game.Use(landmark.Find("ClawMachine/Output"));
        Assert.Equal(3, Player.Inventory.GetItemCount("Plank"));
        Assert.Equal(0.4f, Find<Landmark_WaterWell>("WaterWell").fillCounter.NormalizedAmount, 3);
        Assert.True(Vector3.Distance(cockpit, landmark.Find("CockpitLaunch/Cockpit").localPosition) < 0.05f);
        Assert.True(landmark.Find("CockpitLaunch/Cockpit/Flotation").gameObject.activeSelf);
        Assert.Equal(1, Find<Elevator>("Elevator").CurrentFloor);
        Assert.Equal(6f, landmark.Find("Elevator/Cabin").localPosition.y, 3);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AnOlderSaveWithoutItsQuestItemsGetsTheOpenedBoxsUnspentTokensBackAfterLoadingButTokensSpentAtTheMachineStaySpent()
    {
        Load();
        StandAt("TokenBox", new Vector3(0f, 0f, 1f));
        Interact("TokenBox");
        SaveAndLoad.CurrentGameFileName = "Older world";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        string file = Directory.GetFiles(SaveAndLoad.WorldPath + "Older world", "*.rgd", SearchOption.AllDirectories).Single();
        RGD_Game game;
        using (FileStream stream = File.OpenRead(file))
        {
            game = (RGD_Game)new BinaryFormatter().Deserialize(stream);
        }
        game.behaviours = game.behaviours.Where(rgd => rgd.Type != RGDType.QuestItemManager).ToArray();
        using (FileStream stream = File.Create(file))
        {
            new BinaryFormatter().Serialize(stream, game);
        }

        Game.Reload();
        Game.Seconds(0.5f);
        landmark = WorldManager.AllLandmarks.Single().transform;
        Assert.False(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 1));
        Game.Seconds(6f);
        Assert.True(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 2));
        StandAt("VendingMachine", new Vector3(0f, 0f, 1.5f));
        for (int i = 0; i < 2; i++)
        {
            Interact("VendingMachine/Tape/Button0");
            Interact("VendingMachine/Button9");
        }
        Interact("VendingMachine/Tape/Button0");
        Assert.False(landmark.Find("VendingMachine/Button9").gameObject.activeSelf);
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);

        Game.Reload();
        Game.Seconds(6.5f);
        landmark = WorldManager.AllLandmarks.Single().transform;
        Assert.Equal((0, 2), (QuestItemManager.GetQuestItemFromType(QuestItemType.Tangaroa_Token).itemCount, QuestItemManager.GetQuestItemFromType(QuestItemType.Tangaroa_Tape).itemCount));
        StandAt("VendingMachine", new Vector3(0f, 0f, 1.5f));
        Interact("VendingMachine/Tape/Button0");
        Assert.False(landmark.Find("VendingMachine/Button9").gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }
}
