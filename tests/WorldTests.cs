using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WorldTests
{
    private static Network_Player Player => ComponentManager<Dravelin_Network>.Value.GetLocalPlayer();

    private static TreasurePoint[] TreasuresOf(Landmark landmark) => landmark.GetComponentsInChildren<TreasurePoint>();

    private static Landmark Load(GameMode mode = GameMode.Normal)
    {
        Game.Load(Scenes.MainScene, mode: mode);
        return WorldManager.AllLandmarks.Single();
    }

    /// <summary>Loads the game (in a peaceful one the boars stay tame), sails the raft beside the landmark and waits for it to spawn.</summary>
    private static Landmark AtTheLandmark(float wait = 0f, GameMode mode = GameMode.Normal)
    {
        Landmark landmark = Load(mode);
        Game.Seconds(wait);
        Game.SailToTheLandmarkOrNearestChunkPoint(ComponentManager<Raft>.Value.transform);
        Assert.True(Within(2.1f, () => landmark.isSpawned));
        return landmark;
    }

    /// <summary>Runs frames until the condition holds, for at most the given game time; tells whether it came to hold.</summary>
    private static bool Within(float seconds, System.Func<bool> condition)
    {
        for (float t = 0f; t < seconds && !condition(); t += Engine.FrameTime)
        {
            Game.Frames(1);
        }
        return condition();
    }

    [Fact]
    public void ALandmarkSpawnsNearTheRaftIsRemovedBehindItAndResetsWhenItSpawnsAgain()
    {
        Landmark landmark = Load(GameMode.Peaceful);
        Transform raft = ComponentManager<Raft>.Value.transform;
        Game.SailToTheLandmarkOrNearestChunkPoint(raft);
        Assert.True(Within(2.1f, () => landmark.isSpawned));
        Assert.True(landmark.gameObject.activeSelf);
        Assert.Contains(ComponentManager<ChunkManager>.Value.ChunkPoints, p => p.landmark == landmark && p.worldPosition == landmark.transform.position);
        TreasurePoint[] treasures = TreasuresOf(landmark);
        Assert.Equal(2, treasures.Length);
        Assert.All(treasures, t => Assert.True(t.IsBuried));

        PickupItem barrel = landmark.transform.Find("Barrel").GetComponent<PickupItem>();
        Player.transform.SetParent(null);
        Player.transform.position = barrel.transform.position + new Vector3(0f, 0.9f, 1.5f);
        Game.Use(barrel);
        Assert.Equal(3, Player.Inventory.GetItemCount("Plank"));
        Assert.False(barrel.gameObject.activeSelf);

        raft.position += new Vector3(2000f, 0f, 0f);
        Assert.True(Within(1.1f, () => !landmark.isSpawned));
        Assert.False(landmark.gameObject.activeSelf);
        Game.Frames(1);
        Assert.All(treasures, t => Assert.True(t == null));
        Game.SailToTheLandmarkOrNearestChunkPoint(raft);
        Assert.True(Within(2.1f, () => landmark.isSpawned));
        Assert.InRange(landmark.transform.position.DistanceXZ(raft.position), 0f, 600f);
        Assert.True(barrel.gameObject.activeSelf);
        Assert.Equal(2, TreasuresOf(landmark).Length);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ALandmarksSpawnersSpawnOnResetRepeatingAndByQuestAndItIsSavedAndRestoredWithTheWorld()
    {
        Landmark landmark = Load(GameMode.Peaceful);
        Transform raft = ComponentManager<Raft>.Value.transform;
        Game.SailToTheLandmarkOrNearestChunkPoint(raft);
        Assert.True(Within(2.1f, () => landmark.isSpawned));
        LandmarkEntitySpawner[] spawners = landmark.spawners.OrderBy(s => s.spawnerIndex).Take(4).ToArray();
        Assert.NotNull(spawners[0].spawnedEntityBehaviour);
        Assert.Null(spawners[1].spawnedEntityBehaviour);
        Assert.True(Within(5.1f, () => spawners[1].spawnedEntityBehaviour != null));
        Game.Seconds(1.1f);
        Assert.Null(spawners[2].spawnedEntityBehaviour);
        Player.transform.SetParent(null);
        Player.transform.position = landmark.transform.Find("RadioTower").position;
        Assert.True(Within(1.1f, () => spawners[2].spawnedEntityBehaviour != null));
        Assert.Null(spawners[3].spawnedEntityBehaviour);
        Player.transform.position = spawners[3].transform.position;
        Assert.True(Within(0.1f, () => spawners[3].spawnedEntityBehaviour != null));
        Assert.All(spawners, s => Assert.Equal(AI_NetworkBehaviourType.Boar, s.spawnedEntityBehaviour.behaviourType));

        PickupItem barrel = landmark.transform.Find("Barrel").GetComponent<PickupItem>();
        Player.transform.position = barrel.transform.position + new Vector3(0f, 0.9f, 1.5f);
        Game.Use(barrel);
        Vector3 position = landmark.transform.position;
        Vector3[] treasures = TreasuresOf(landmark).Select(t => t.transform.position).ToArray();
        SaveAndLoad.CurrentGameFileName = "Landmark world";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);

        Game.Reload();
        Game.Frames(10);
        landmark = WorldManager.AllLandmarks.Single();
        Assert.True(landmark.isSpawned && landmark.gameObject.activeSelf);
        Assert.Equal(position, landmark.transform.position);
        Assert.False(landmark.transform.Find("Barrel").gameObject.activeSelf);
        Assert.Equal(treasures.Length, TreasuresOf(landmark).Count());
        Assert.All(TreasuresOf(landmark).Zip(treasures), pair => Assert.True(Vector3.Distance(pair.First.transform.position, pair.Second) < 0.01f));
        Assert.True(QuestProgressTracker.HasFinishedQuest(QuestType.RadioTowerReached));
        Assert.All(landmark.spawners.Take(4), s => Assert.NotNull(s.spawnedEntityBehaviour));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AGameLoadedFromTheMainMenuPutsTheRaftBackBesideTheLandmarkTurnedAsItWasSavedWithThePlayerOnTheIsland()
    {
        Landmark landmark = AtTheLandmark(mode: GameMode.Peaceful);
        Transform raft = ComponentManager<Raft>.Value.transform;
        raft.position += new Vector3(2000f, 0f, 0f);
        Assert.True(Within(1.1f, () => !landmark.isSpawned));
        Game.SailToTheLandmarkOrNearestChunkPoint(raft);
        Assert.True(Within(2.1f, () => landmark.isSpawned));
        raft.rotation = Quaternion.Euler(0f, 40f, 0f);
        Player.transform.SetParent(null);
        Player.transform.position = landmark.transform.Find("TokenBox").TransformPoint(new Vector3(0f, 0f, 1f)) + Vector3.up * 0.9f;
        Game.Seconds(1f);
        (Vector3 raftPosition, Vector3 landmarkPosition, Vector3 playerPosition) = (raft.position, landmark.transform.position, Player.transform.position);
        SaveAndLoad.CurrentGameFileName = "Raft world";
        Game.Press(KeyCode.Escape);
        GameObject.Find("SaveButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        ComponentManager<PauseMenu>.Value.ExitToMainMenuButton();
        ComponentManager<PauseMenu>.Value.Button_YesExit();
        Game.Seconds(0.5f);
        static void Click(GameObject target) => ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Click(GameObject.Find("LoadGame"));
        Click(Object.FindObjectsOfType<LoadGame_Selection>().First(s => s.WorldName == "Raft world").gameObject);
        Click(GameObject.Find("LoadSelectedGame"));
        Game.Seconds(4f);
        raft = ComponentManager<Raft>.Value.transform;
        landmark = WorldManager.AllLandmarks.Single();
        Assert.InRange(raft.position.DistanceXZ(raftPosition), 0f, 5f);
        Assert.Equal(40f, raft.eulerAngles.y, 1);
        Assert.True(landmark.isSpawned && landmark.gameObject.activeSelf);
        Assert.Equal(landmarkPosition, landmark.transform.position);
        Assert.InRange(Player.transform.position.DistanceXZ(playerPosition), 0f, 0.5f);
        Game.Use(landmark.transform.Find("TokenBox"));
        Assert.True(QuestItemManager.HasQuestItem(QuestItemType.Tangaroa_Token, 1));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void EachCreatureAtTheLandmarksEdgesAppearsWhenThePlayerWalksUpToItsSpotAndIsRestoredOnceWithTheWorld()
    {
        Landmark landmark = AtTheLandmark(mode: GameMode.Peaceful);
        Player.transform.SetParent(null);
        LandmarkEntitySpawner[] spawners = landmark.spawners.Where(s => s.spawnerIndex > 4).ToArray();
        foreach (LandmarkEntitySpawner spawner in spawners.OfType<LandmarkEntitySpawner_Trigger>())
        {
            Assert.Null(spawner.spawnedEntityBehaviour);
            Vector3 inward = landmark.transform.position - spawner.transform.position;
            inward.y = 0f;
            Player.transform.position = spawner.transform.position + inward.normalized * 5f + Vector3.up * (landmark.transform.position.y + 1.9f - spawner.transform.position.y);
            Game.AimAt(spawner);
            Input.SetKey(KeyCode.W, true);
            Assert.True(Within(3f, () => spawner.spawnedEntityBehaviour != null));
            Input.SetKey(KeyCode.W, false);
        }
        AI_NetworkBehaviourType[] creatures = { AI_NetworkBehaviourType.Bear, AI_NetworkBehaviourType.Rat, AI_NetworkBehaviourType.Chicken, AI_NetworkBehaviourType.ButlerBot, AI_NetworkBehaviourType.StoneBird, AI_NetworkBehaviourType.BugSwarm_Bee, AI_NetworkBehaviourType.PufferFish, AI_NetworkBehaviourType.MamaBear };
        Assert.Equal(creatures, spawners.Select(s => s.spawnedEntityBehaviour.behaviourType));
        Game.Seconds(3f);
        SaveAndLoad.CurrentGameFileName = "Creature world";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        Game.Reload();
        Game.Seconds(1f);
        Assert.Equal(creatures, WorldManager.AllLandmarks.Single().spawners.Where(s => s.spawnerIndex > 4).Select(s => s.spawnedEntityBehaviour.behaviourType));
        AI_NetworkBehaviour[] restored = Object.FindObjectsOfType<AI_NetworkBehaviour>();
        Assert.Equal(restored.Length, restored.Select(a => a.ObjectIndex).Distinct().Count());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ThePlayerDropsThroughTheCaveEntranceIntoTheCaveButNotThroughTheGroundBesideIt()
    {
        Landmark landmark = AtTheLandmark(mode: GameMode.Peaceful);
        Player.transform.SetParent(null);
        foreach (float x in new[] { 6f, 0f })
        {
            Player.transform.position = landmark.transform.TransformPoint(new Vector3(x, 1.9f, 8f));
            Game.AimAt(() => landmark.transform.TransformPoint(new Vector3(x, 1.9f, 30f)));
            Game.Press(KeyCode.W, 1f);
            Game.Seconds(2f);
            Assert.Equal(x == 0f, landmark.transform.InverseTransformPoint(Player.transform.position).y < -2f);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ALoadedWorldWithTheCaravanIslandNoteGetsItsBlueprintResearched()
    {
        Item_Base blueprint = ItemManager.GetItemByIndex(373);
        foreach (bool hasNote in new[] { false, true })
        {
            Load();
            if (hasNote)
            {
                ComponentManager<NoteBook>.Value.UnlockSpecificNoteWithUniqueNoteIndex(43, true, false);
            }
            SaveAndLoad.CurrentGameFileName = "Early access world " + hasNote;
            ComponentManager<SaveAndLoad>.Value.SaveGame(false);
            Game.Reload();
            Game.Frames(10);
            Assert.Equal(hasNote, ComponentManager<Inventory_ResearchTable>.Value.HasBeenResearched(blueprint));
        }
        Assert.True(blueprint.settings_recipe.BlueprintItem.settings_recipe.Learned);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheMetalDetectorFindsATreasureAndTheShovelDigsUpItsLoot()
    {
        Landmark landmark = AtTheLandmark(mode: GameMode.Peaceful);
        TreasurePoint treasure = TreasuresOf(landmark).OrderBy(t => t.transform.localPosition.x).Last();
        Player.transform.SetParent(null);
        Player.transform.position = treasure.transform.position + new Vector3(8f, 1f, 0f);
        Game.Hold(Player, "MetalDetector");
        Game.Press(KeyCode.Mouse0, 0.5f);
        Assert.False(treasure.isRevealedViaDetector);
        Player.transform.position = treasure.transform.position + new Vector3(2f, 1f, 0f);
        Game.Press(KeyCode.Mouse0, 0.5f);
        Assert.True(treasure.isRevealedViaDetector);

        Game.Hold(Player, "Shovel");
        Input.SetAxis("Mouse Y", -0.5f);
        Assert.True(Within(3f, () => Network_Player.LocalPlayerCameraTransform.forward.y < -0.7f));
        Input.SetAxis("Mouse Y", 0f);
        Player.transform.position = treasure.transform.position + new Vector3(1.5f, 1f, 0f);
        int excavations = AchievementHandler.Stat_player_excevations_treasure;
        for (int dig = 1; dig <= treasure.excevationCount; dig++)
        {
            Game.Press(KeyCode.Mouse0, 0.5f);
            Assert.Equal(dig, treasure.currentExcevationProgress);
        }
        Assert.False(treasure.IsBuried);
        Assert.Equal(excavations + 1, AchievementHandler.Stat_player_excevations_treasure);
        Assert.True(Steamworks.SteamUserStats.GetStat("stat_player_excevations_treasure", out int stored) && stored == excavations + 1);
        Assert.Equal(49, Player.Inventory.GetSelectedHotbarSlot().itemInstance.Uses);
        Game.Use(treasure.pickupNetworked.PickupItem);
        Assert.Equal(3, Player.Inventory.GetItemCount("Plank"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheRegionTheWeatherTheSeaTheDayCounterAndTheLightsFollowWhereAndWhenThePlayerIsAndTheWeatherGoesOnInALoadedGame()
    {
        Landmark landmark = Load();
        Transform raft = ComponentManager<Raft>.Value.transform;
        Game.SailToTheLandmarkOrNearestChunkPoint(raft);
        Assert.True(Within(2.1f, () => landmark.isSpawned));
        GameObject fireflies = landmark.transform.Find("Fireflies").gameObject;
        FMODUnity.StudioEventEmitter ambience = ComponentManager<SoundManager>.Value.transform.Find("IslandAmbience").GetComponent<FMODUnity.StudioEventEmitter>();
        Player.transform.SetParent(null);
        Player.transform.position = landmark.transform.position + Vector3.up * 2f;
        Game.Seconds(3f);
        Assert.Equal("Island", RegionManager.CurrentSubregions.Single().name);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors.Take(1)));
        Assert.True(fireflies.activeSelf);
        Assert.True(ambience.IsPlaying());
        Assert.InRange(RenderSettings.ambientSkyColor.r, 0.25f, 0.5f);
        Player.transform.position = raft.position + Vector3.up * 2f;
        Game.Seconds(4.5f);
        Assert.Empty(RegionManager.CurrentSubregions);
        Assert.False(ambience.IsPlaying());

        WeatherManager weather = ComponentManager<WeatherManager>.Value;
        Assert.Equal(UniqueWeatherType.Calm, weather.GetCurrentWeatherType());
        Assert.Equal(2f / 14f, WaterRoughnessManager.Roughness, 3);
        Game.Seconds(26f);
        Assert.Equal(UniqueWeatherType.Storm, weather.GetCurrentWeatherType());
        Game.Seconds(5f);
        Assert.Equal(12f / 14f, WaterRoughnessManager.Roughness, 2);

        Light lamp = landmark.transform.Find("Lamp").GetComponent<Light>();
        Assert.Equal(0f, lamp.intensity);
        Assert.Equal(0, WorldManager.DayCounter);
        ComponentManager<UnityEngine.AzureSky.AzureSkyController>.Value.timeOfDay.hour = 23.9f;
        Game.Seconds(6f);
        Assert.Equal(1, WorldManager.DayCounter);
        Assert.Equal(1f, lamp.intensity);

        SaveAndLoad.CurrentGameFileName = "Weather world";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        Game.Reload();
        Game.Seconds(1f);
        weather = ComponentManager<WeatherManager>.Value;
        Assert.Equal(UniqueWeatherType.Storm, weather.GetCurrentWeatherType());
        Game.Seconds(5f);
        Assert.Equal(12f / 14f, WaterRoughnessManager.Roughness, 2);
        Assert.True(Within(30f, () => weather.GetCurrentWeatherType() == UniqueWeatherType.Calm));
        Game.Seconds(5f);
        Assert.Equal(2f / 14f, WaterRoughnessManager.Roughness, 2);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void LanternsPlacedNearEachOtherMergeIntoOneFlickeringLight()
    {
        Load();
        Block Build(string item, float x, float z)
        {
            Game.GiveMaterials(Player, item);
            Player.transform.position = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(System.Math.Max(x - 1.5f, 0.75f), 1f, z));
            return Game.Build(Player, item, new Vector3(x, item == "Foundation" ? -0.2f : 0.1f, z));
        }
        LightSingularityExternal Place(float x, float z = 0f) => Build("Lantern", x, z).GetComponent<LightSingularityExternal>();
        Build("Foundation", 3f, 0f);
        Build("Foundation", 4.5f, 0f);
        Build("Foundation", 6f, 0f);
        LightSingularityExternal[] lanterns = { Place(0f, 1.5f), Place(0f), Place(6f) };
        Assert.Same(lanterns[0].MorphedLightSingularity, lanterns[1].MorphedLightSingularity);
        LightSingularity apart = lanterns[2].MorphedLightSingularity;
        Assert.NotSame(lanterns[0].MorphedLightSingularity, apart);
        lanterns = lanterns.Append(Place(3f)).ToArray();
        LightSingularity merged = lanterns[0].MorphedLightSingularity;
        Assert.All(lanterns, l => Assert.Same(merged, l.MorphedLightSingularity));
        Assert.Equal(4, merged.GetExternals().Count);
        Assert.Equal(2.5f, merged.currentIntensity);
        Game.Frames(1);
        Assert.True(apart == null);

        // The flicker keeps to the intensity the light had when the first lantern lit it (1.5 + 1 / 4).
        Game.Seconds(2f);
        float[] intensities = Enumerable.Range(0, 50).Select(_ => { Game.Frames(1); return merged.LightComponent.intensity; }).ToArray();
        Assert.All(intensities, i => Assert.InRange(i, 1.54f, 1.96f));
        Assert.True(intensities.Distinct().Count() > 10);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void DebrisFloatsAndSpinsAheadOfTheRaftAndAWorldEventStartsAndStops()
    {
        Load();
        ObjectSpawner spawner = ComponentManager<ObjectSpawnerManager>.Value.itemSpawner;
        Game.Seconds(6.1f);
        Assert.Equal(3, spawner.spawnedObjects.Count);
        PickupItem_Networked barrel = spawner.spawnedObjects[0];
        Assert.InRange(barrel.transform.position.DistanceXZ(ComponentManager<Raft>.Value.transform.position), 40f, 150f);
        barrel.transform.position += Vector3.down * 3f;
        Quaternion rotation = barrel.transform.rotation;
        Game.Seconds(0.5f);
        Assert.Equal(0f, barrel.transform.position.y, 2);
        Assert.NotEqual(rotation, barrel.transform.rotation);

        WorldEvent dolphins = WorldEventManager.GetWorldEventFromType(SO_WorldEvent.WorldEventType.Dolphins);
        Assert.True(dolphins.isActive);
        Assert.Equal(AI_NetworkBehaviourType.PufferFish, dolphins.spawnedEntity.behaviourType);
        AI_NetworkBehaviour pufferFish = dolphins.spawnedEntity;
        Game.Seconds(10f);
        Assert.False(dolphins.isActive);
        Assert.True(pufferFish == null || pufferFish.networkEntity.IsDead);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ThornsHurtThePlayerAndReachingTheLandmarkUnlocksItsAchievement()
    {
        Landmark landmark = AtTheLandmark();
        Player.transform.SetParent(null);
        Player.transform.position = landmark.transform.Find("Thorns").position;
        Game.Seconds(2.1f);
        Assert.InRange(Player.Stats.stat_health.Value, 55f, 65f);
        Assert.True(AchievementHandler.HasUnlocked(AchievementType.ach_radiotower));
        Assert.True(Steamworks.SteamUserStats.GetAchievement("ach_radiotower", out bool achieved) && achieved);

        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheChargerOnTheLandmarkChargesTheClosestPlayer()
    {
        Landmark landmark = AtTheLandmark();
        AI_StateMachine_Charger charger = landmark.GetComponentInChildren<AI_StateMachine_Charger>();
        Player.transform.SetParent(null);
        Player.transform.position = landmark.transform.TransformPoint(new Vector3(5f, 1f, 40f));
        float health = Player.Stats.stat_health.Value;
        Assert.True(Within(8f, () => Player.Stats.stat_health.Value < health));
        Assert.Equal("Charge", charger.currentState.name);
        Assert.Equal(Player, charger.target);
        Assert.InRange(Vector3.Distance(charger.transform.position, Player.transform.position), 0f, 2f);
        Assert.Equal(health - 10f, Player.Stats.stat_health.Value);

        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SpikesHurtAndThrowBackThePlayerAndAStuckSwimmerIsMovedBackOntoTheRaft()
    {
        Landmark landmark = AtTheLandmark(5f);
        Transform spikes = landmark.transform.Find("Spikes");
        Player.transform.SetParent(null);
        Player.transform.position = spikes.position;
        Game.Frames(2);
        Assert.InRange(Player.Stats.stat_health.Value, 79.9f, 80.5f);
        Assert.True(Vector3.Dot(Player.PersonController.externalVelocity, spikes.forward) > 8f);

        Player.transform.position = landmark.transform.TransformPoint(new Vector3(-60f, -1f, 60f));
        Game.Seconds(31f);
        Assert.True(Player.UnstuckTracker.IsConsideredStuck);
        ComponentManager<PauseMenu>.Value.Button_YesUnstuck();
        Block floor = BlockCreator.GetPlacedBlocks().First(block => block.IsWalkable());
        Assert.True(Vector3.Distance(floor.transform.position + floor.transform.up * 2f, Player.transform.position) < 0.01f);
        Assert.Equal(ControllerType.Ground, Player.PersonController.controllerType);
        Assert.False(Player.UnstuckTracker.IsConsideredStuck);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ACrateInAnAirPocketFloatsAtThePocketsSurfaceAndThePlayerSplashesIntoTheSea()
    {
        Landmark landmark = AtTheLandmark();
        Transform crate = landmark.transform.Find("Crate");
        Game.Seconds(1f);
        Assert.Equal(landmark.transform.Find("Region/AirPocket").position.y + 1f, crate.position.y, 2);
        Assert.True(crate.GetComponent<WaterFloatOxygenBounds>().HasOxygenRegion);

        float jumped = Time.time;
        Player.transform.SetParent(null);
        Player.transform.position = ComponentManager<Raft>.Value.transform.position + new Vector3(0f, 3f, 10f);
        Game.Seconds(1.5f);
        Assert.True(Player.transform.Find("Splash").GetComponent<ParticleSystem>().isPlaying);
        Assert.Single(FMODUnity.RuntimeManager.PlayedOneShots, s => s.path == "event:/Splash_Down" && s.time >= jumped);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AWrongKeypadCodeIsRefusedAndTheRightOneOpensTheDoor()
    {
        Landmark landmark = AtTheLandmark(mode: GameMode.Peaceful);
        Keypad keypad = landmark.GetComponentInChildren<Keypad>();
        Transform door = landmark.transform.Find("Door");
        Player.transform.SetParent(null);
        Player.transform.position = keypad.transform.TransformPoint(new Vector3(1f, -0.3f, 0f));
        void Enter(string code)
        {
            foreach (char digit in code)
            {
                Game.Use(keypad.transform.Find("Button" + digit));
            }
        }
        Enter("9");
        Assert.Equal("9", keypad.CurrentCode);
        Enter("991");
        Assert.Equal("Wrong", keypad.CurrentCode);
        Game.Press(KeyCode.E);
        Assert.Equal("Wrong", keypad.CurrentCode);
        Game.Seconds(1.1f);
        Assert.Equal(string.Empty, keypad.CurrentCode);
        Assert.True(door.Find("Closed").gameObject.activeSelf);
        Enter("1234");
        Assert.Equal("Right", keypad.CurrentCode);
        Assert.True(door.Find("Open").gameObject.activeSelf && !door.Find("Closed").gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ThePickupOnTheLandmarkGivesABlueprintNotYetResearchedOnceEnoughTimeIsPlayed()
    {
        Landmark landmark = AtTheLandmark(mode: GameMode.Peaceful);
        Inventory_ResearchTable research = ComponentManager<Inventory_ResearchTable>.Value;
        Assert.DoesNotContain(ItemManager.GetAllItems(), item => item.settings_recipe.IsBlueprint && research.HasBeenResearched(item));
        PickupItem pickup = landmark.transform.Find("Blueprint").GetComponent<PickupItem>();
        Player.transform.SetParent(null);
        Player.transform.position = pickup.transform.position + new Vector3(0f, 0.9f, 1.5f);
        GameManager.TimePlayed = 600f;
        Game.Use(pickup);
        Assert.False(pickup.gameObject.activeSelf);
        Item_Base blueprint = Player.Inventory.allSlots.Select(slot => slot.GetItemBase()).Single(item => item != null && item.settings_recipe.IsBlueprint);
        Assert.True(research.HasBeenResearched(blueprint));
        // As a new run's recipes start unlearned.
        blueprint.settings_recipe.BlueprintItem.settings_recipe.Learned = false;
        Assert.Empty(Game.Errors);
    }
}
