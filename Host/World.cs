using System.Collections.Generic;
using System.Linq;
using UltimateWater;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.AzureSky;

public static partial class Scenes
{
    static partial void MainSceneWorld(Raft raft, Water water)
    {
        SoundManagerPart();
        GameObject world = new GameObject("World");
        world.AddComponent<WorldManager>();
        world.AddComponent<PickupObjectManager>();
        world.AddComponent<QuestProgressTracker>();
        world.AddComponent<WorldEventManager>();
        world.AddComponent<EarlyAccessBlueprintFixer>();
        world.AddComponent<MissingQuestItemFixer>();
        ObjectSpawnerManager debris = Add<ObjectSpawnerManager>(world.transform, "ObjectSpawnerManager");
        debris.gameObject.AddComponent<FloatingObjectRotator>();
        debris.itemSpawner = new ObjectSpawner { spawnInterval = 2f, maxSpawnedObjects = 3, spawnables = new Randomizer { items = new[] { new RandomItem { obj = DebrisPrefab() } } } };
        debris.plankSpawner = new ObjectSpawner { maxSpawnedObjects = 0 };
        world.AddComponent<RegionManager>();
        AzureSkyController sky = world.AddComponent<AzureSkyController>();
        Object.FindObjectOfType<Network_Host>().skyController = sky;
        world.AddComponent<SkyManager>().skyController = sky;
        WeatherPart(world);
        LightSingularity singularity = Engine.CreatePrefab("LightSingularity").AddComponent<Light>().gameObject.AddComponent<LightSingularity>();
        LightFlickering flickering = singularity.gameObject.AddComponent<LightFlickering>();
        flickering.maxReduction = flickering.maxIncrease = 0.2f;
        flickering.rateDamping = new Interval_Float(0.3f, 0.1f);
        flickering.strength = 5f;
        Add<LightSingularityManager>(world.transform, "LightSingularityManager").Set("singularityPrefab", singularity).Set("viewObstructionMask", (LayerMask)LayerMask.GetMask("Obstruction"));
        Add<TreasurePointManager>(world.transform, "TreasurePointManager").Set("treasurePointPrefabs", new[] { TreasurePrefab() });
        ChunkManager chunks = new GameObject("ChunkManager").AddComponent<ChunkManager>();
        Landmark landmark = SmallIsland(chunks.transform);
        PlayerWorldParts(PlayerPrefab());
        chunks.Set("spawnRules", new List<ChunkSpawnRule> { new ChunkSpawnRule { chunkPointType = ChunkPointType.Landmark_RadioTower, isFrequencyPoint = true, spawnChancePerChunk = 1f, landmarks = { landmark } } });
    }

    private static void WeatherPart(GameObject world)
    {
        WeatherManager manager = Add<WeatherManager>(world.transform, "WeatherManager");
        ParticleController rain = Add<ParticleController>(manager.transform, "Rain");
        rain.particleParent = rain.transform;
        rain.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        ParticleSystem drops = rain.gameObject.AddComponent<ParticleSystem>();
        ParticleSystem.ShapeModule shape = drops.shape;
        shape.radius = 5f;
        ParticleSystem.CollisionModule collision = drops.collision;
        collision.enabled = true;
        collision.collidesWith = LayerMask.GetMask("Default");
        Weather storm = Add<Weather_Particle>(manager.transform, "Storm").Set("particleController", rain).Set("localOffsetFromPlayer", new Vector3(0f, 8f, 0f))
            .Set("activeUnderWaterScript", Add<ActivateUnderWater>(manager.transform, "UnderWater"));
        Weather[] weathers = { Add<Weather>(manager.transform, "Calm"), storm };
        foreach (Weather weather in weathers)
        {
            weather.so_weather = Resources.Load<SO_Weather>("Weather/" + weather.name);
        }
        Randomizer randomizer = new Randomizer { items = weathers.Select(w => new RandomItem { obj = w }).ToArray() };
        manager.Set("weatherPools", new List<WeatherPool> { new WeatherPool { randomizer = randomizer } }).Set("startingWeather", weathers[0]);
        WaterProfileBlend blend = world.AddComponent<WaterProfileBlend>();
        blend._Profiles = weathers.Select(w => w.so_weather.waterProfile).ToList();
        blend._Weights = new List<float> { 1f, 0f };
        world.AddComponent<WaterRoughnessManager>();
    }

    private static void SoundManagerPart()
    {
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.eventEmitter_Music = Add<FMODUnity.StudioEventEmitter>(sound.transform, "Music");
        sound.Set("eventEmitter_Ocean", Add<FMODUnity.StudioEventEmitter>(sound.transform, "Ocean"))
            .Set("eventEmitter_PlayerUnderWater", Add<FMODUnity.StudioEventEmitter>(sound.transform, "PlayerUnderWater"))
            .Set("ambientSounds", new[] { new StudioEventEmitterSustain_Ambient { soundType = SubregionComponent_SoundType.Island, eventEmitter = Emitter(sound.transform, "IslandAmbience") } }).Set("ambientSnapshots", new SoundManagerSnaphshot_Ambient[0]);
    }

    private static FMODUnity.StudioEventEmitter Emitter(Transform parent, string name)
    {
        FMODUnity.StudioEventEmitter emitter = Add<FMODUnity.StudioEventEmitter>(parent, name);
        emitter.Event = "event:/" + name;
        return emitter;
    }

    private static Landmark SmallIsland(Transform parent)
    {
        Landmark landmark = Add<Landmark>(parent, "Landmark_SmallIsland");
        landmark.uniqueLandmarkIndex = 1;
        landmark.treasureLootSetting = Resources.Load<SO_TreasureLootSettings>("TreasureLoot/SmallIsland");
        landmark.terrainPointGenerator = Add<ValidTerrainPointGenerator>(landmark.transform, "TreasurePoints");
        landmark.terrainPointGenerator.Set("validPoints", new List<Vector3> { new Vector3(5f, 1f, 0f), new Vector3(-5f, 1f, 3f), new Vector3(0f, 1f, -6f) });
        GameObject ground = Child(landmark.transform, "Ground");
        ground.layer = LayerMask.NameToLayer("Obstruction");
        TerrainCollider terrain = ground.AddComponent<TerrainCollider>();
        terrain.localBounds = new Bounds(Vector3.zero, new Vector3(40f, 2f, 40f));
        IslandRegion(landmark.transform);
        DamageArea_Tick thorns = Add<DamageArea_Tick>(landmark.transform, "Thorns").Set("boundsType", EnvironmentProbeBoundsType.Box).Set("debuff", BuffManager.GetBuffFromIndex(2));
        thorns.transform.localPosition = new Vector3(-10f, 2f, -10f);
        thorns.transform.localScale = new Vector3(4f, 4f, 4f);
        GameObject towerLight = Child(landmark.transform, "RadioTowerLight");
        towerLight.SetActive(false);
        RadarLandmark tower = Add<RadarLandmark>(landmark.transform, "RadioTower").Set("radioTowerLight", towerLight);
        tower.transform.localPosition = new Vector3(-4f, 3f, -10f);
        tower.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider towerTrigger = tower.gameObject.AddComponent<BoxCollider>();
        towerTrigger.isTrigger = true;
        towerTrigger.size = new Vector3(4f, 4f, 4f);
        LandmarkAchievement achievement = Add<LandmarkAchievement>(landmark.transform, "Achievement");
        achievement.checkDistance = 20f;
        achievement.achievementType = AchievementType.ach_radiotower;
        Light lamp = Add<Light>(landmark.transform, "Lamp");
        lamp.gameObject.AddComponent<LightNightNDayToggler>().Set("lightComponent", lamp);
        KeypadDoor(landmark.transform);
        LandmarkPuzzles(landmark.transform);
        LandmarkItem barrel = Pickup(Child(landmark.transform, "Barrel"), ObjectSpawnType.GameObject).gameObject.AddComponent<LandmarkItem_PickupItem>();
        barrel.connectedBehaviourID = barrel.GetComponent<PickupItem_Networked>();
        barrel.transform.localPosition = new Vector3(2f, 1f, 2f);
        LandmarkItem potato = Object.Instantiate(Resources.Load<PickupChanneling>("PotatoPlant"), landmark.transform).gameObject.AddComponent<LandmarkItem_PickupItem>();
        potato.connectedBehaviourID = potato.GetComponent<PickupItem_Networked>();
        potato.transform.localPosition = new Vector3(-4f, 1f, -2f);
        BlueprintPickup(landmark.transform);
        LandmarkEntityCollection spawners = Add<LandmarkEntityCollection>(landmark.transform, "Spawners");
        spawners.spawners = new[]
        {
            Spawner<LandmarkEntitySpawner>(spawners.transform, 1, true),
            Spawner<LandmarkEntitySpawner_Repeating>(spawners.transform, 2, false).Set("trySpawnInterval", 5f),
            Spawner<LandmarkEntitySpawner_Repeating_QuestRequirement>(spawners.transform, 3, false).Set("questRequirement", QuestType.RadioTowerReached).Set("trySpawnInterval", 1f),
            TriggerSpawner(spawners.transform, 4, AI_NetworkBehaviourType.Boar, new Vector3(16f, 1f, -3f)),
            TriggerSpawner(spawners.transform, 5, AI_NetworkBehaviourType.Bear, new Vector3(-18f, 1f, -18f)),
            TriggerSpawner(spawners.transform, 6, AI_NetworkBehaviourType.Rat, new Vector3(-10f, 1f, -18f)),
            TriggerSpawner(spawners.transform, 7, AI_NetworkBehaviourType.Chicken, new Vector3(4f, 1f, -18f)),
            TriggerSpawner(spawners.transform, 8, AI_NetworkBehaviourType.ButlerBot, new Vector3(12f, 1f, -18f)),
            TriggerSpawner(spawners.transform, 9, AI_NetworkBehaviourType.StoneBird, new Vector3(-18f, 1f, -10f)),
            TriggerSpawner(spawners.transform, 10, AI_NetworkBehaviourType.BugSwarm_Bee, new Vector3(18f, 1f, -9f)),
            TriggerSpawner(spawners.transform, 11, AI_NetworkBehaviourType.PufferFish, new Vector3(0f, -1f, -26f)),
            Spawner<LandmarkEntitySpawner_UniqueQuest>(spawners.transform, 12, true, AI_NetworkBehaviourType.MamaBear).Set("questType", QuestType.MamaBearKilled),
        };
        spawners.spawners[^1].transform.localPosition = new Vector3(0f, 1f, 26f);
        GameObject cave = Child(landmark.transform, "MamaBearCave");
        cave.transform.localPosition = new Vector3(0f, 0f, 40f);
        cave.layer = ground.layer;
        cave.AddComponent<BoxCollider>().size = new Vector3(20f, 2f, 40f);
        Object.FindObjectOfType<ObjectManager>().Set("objectsOfInterest", new[] { Interest(cave.transform, ObjectOfInterestType.MamaBear_Cave, new Vector3(0f, 1f, 10f)), Interest(cave.transform, ObjectOfInterestType.MamaBear_Lure, new Vector3(0f, 1f, -10f)) });
        MamaBearLure(cave.transform);
        BoxCollider caveFloor = Child(landmark.transform, "CaveFloor").AddComponent<BoxCollider>();
        caveFloor.gameObject.layer = ground.layer;
        caveFloor.transform.localPosition = new Vector3(0f, -4f, 12f);
        caveFloor.size = new Vector3(8f, 1f, 8f);
        BoxCollider mouth = Child(landmark.transform, "CaveEntrance").AddComponent<BoxCollider>();
        mouth.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        mouth.transform.localPosition = new Vector3(0f, 0f, 12f);
        mouth.isTrigger = true;
        mouth.size = new Vector3(4f, 4f, 4f);
        NavMeshLink link = mouth.gameObject.AddComponent<NavMeshLink>();
        link.startPoint = new Vector3(0f, 1f, -3f);
        link.endPoint = new Vector3(0f, -3.5f, 0f);
        mouth.gameObject.AddComponent<LandmarkCaveEntrance>().Set("terrainCollider", terrain);
        Spikes(landmark.transform);
        Charger(landmark.transform);
        foreach (Vector3 point in new[] { new Vector3(-15f, 1f, 15f), new Vector3(15f, 1f, 15f) })
        {
            Child(landmark.transform, "UnstuckPoint").AddComponent<Unstuck_Point>().transform.localPosition = point;
        }
        return landmark;
    }

    /// <summary>A pickup that gives a blueprint not yet researched, drawn from its dropper, once 10 minutes have been played.</summary>
    private static void BlueprintPickup(Transform landmark)
    {
        PickupItem_Networked pickup = Pickup(Child(landmark, "Blueprint"), ObjectSpawnType.GameObject);
        pickup.transform.localPosition = new Vector3(-2f, 1f, 4f);
        pickup.GetComponent<YieldHandler>().Set("yieldAsset", new Cost[0]);
        RandomDropper dropper = pickup.gameObject.AddComponent<RandomDropper>().Set("randomDropperAsset", Resources.Load<SO_RandomDropper>("RandomDropper/Blueprints"));
        pickup.PickupItem.specificPickups = new Pickup_Specific[] { pickup.gameObject.AddComponent<Pickup_Specific_Blueprint>().Set("requiredTimePlayed", 10f).Set("blueprintDropper", dropper) };
        pickup.gameObject.AddComponent<LandmarkItem_PickupItem>().connectedBehaviourID = pickup;
    }

    private static void Spikes(Transform landmark)
    {
        DamageBox spikes = Add<DamageBox>(landmark, "Spikes");
        spikes.transform.localPosition = new Vector3(-15f, 2f, 15f);
        BoxCollider collider = spikes.gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.size = new Vector3(2f, 2f, 2f);
        spikes.Set("colliders", new Collider[] { collider }).Set("damage", 20).Set("resetCanDamageTime", 1f);
        spikes.gameObject.AddComponent<DamageBoxComponent_Knockback>().Set("damageBox", spikes).Set("localKnockbackDirection", Vector3.forward).Set("knockbackMultiplier", 10f);
    }

    private static void PlayerWorldParts(Network_Player player)
    {
        if (player.rightHandParent.Find("Shovel") != null)
        {
            return;
        }
        BlockCreator creator = player.GetComponentInChildren<BlockCreator>(true);
        Block lantern = Grounded(BlockPrefab<Block>("Lantern", new Vector3(0.3f, 0.5f, 0.3f)))[0];
        LightSingularityExternal light = lantern.gameObject.AddComponent<LightSingularityExternal>();
        light.lightOffsetPosition = Child(lantern.transform, "LightPoint").transform;
        light.lightOffsetPosition.localPosition = new Vector3(0f, 0.3f, 0f);
        light.lightColor = new Color(1f, 0.8f, 0.5f);
        creator.Set("blockPrefabs", BlockPrefabs().Append(lantern).ToArray());
        player.gameObject.AddComponent<WaterSplash>().Set("waterPointGetter", player.gameObject.AddComponent<WaterPointGetter>()).Set("particleSystem", Add<ParticleSystem>(player.transform, "Splash"))
            .Set("eventRef_upSound", "event:/Splash_Up").Set("eventRef_downSound", "event:/Splash_Down");
        ItemInHand<MetalDetector>(player, "MetalDetector").Set("lampRenderer", Add<MeshRenderer>(player.rightHandParent.Find("MetalDetector"), "Lamps"));
        Shovel shovel = ItemInHand<Shovel>(player, "Shovel");
        shovel.shovelHead = Child(shovel.transform, "Head");
        shovel.diggableLayer = LayerMask.GetMask("Obstruction");
        shovel.diggableTag = "Pickup_Shovel";
        Animator animator = player.GetComponentInChildren<PlayerAnimator>(true).anim;
        animator.AddTransition("Dig", 0, ("AnimationIndex", 0), ("ItemHit", true));
        animator.gameObject.AddComponent<AnimationEventCaller>().Set("anim", animator).Set("connections", new List<AnimationConnection>
        {
            new AnimationConnection { layerName = "Base Layer", stateName = "Dig", timeOfEvent = 0.5f, functionName = "DigDown", objectReciever = shovel.gameObject }
        });
    }

    private static LandmarkEntitySpawner Spawner<T>(Transform parent, uint index, bool spawnOnLandmarkReset, AI_NetworkBehaviourType type = AI_NetworkBehaviourType.Boar) where T : LandmarkEntitySpawner
    {
        T spawner = Add<T>(parent, typeof(T).Name);
        spawner.spawnerIndex = index;
        spawner.spawnabeEntityTypes = new[] { type };
        spawner.transform.localPosition = new Vector3(index * 4f, 1f, -3f);
        return spawner.Set("spawnOnLandmarkReset", spawnOnLandmarkReset);
    }

    /// <summary>A spawner that creates its creature when a player walks into its trigger.</summary>
    private static LandmarkEntitySpawner TriggerSpawner(Transform parent, uint index, AI_NetworkBehaviourType type, Vector3 localPosition)
    {
        LandmarkEntitySpawner spawner = Spawner<LandmarkEntitySpawner_Trigger>(parent, index, false, type);
        spawner.transform.localPosition = localPosition;
        spawner.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider trigger = spawner.gameObject.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(4f, 4f, 4f);
        return spawner;
    }

    private static void KeypadDoor(Transform landmark)
    {
        QuestEventBase door = Add<QuestEventBase>(landmark, "Door");
        door.Set("objectStates", new[] { Child(door.transform, "Closed"), Child(door.transform, "Open") });
        door.gameObject.AddComponent<LandmarkItem_Quest>().connectedBehaviourID = door;
        Keypad keypad = Add<Keypad>(landmark, "Keypad");
        keypad.transform.localPosition = new Vector3(6f, 2.2f, 0f);
        keypad.Set("codeTextMesh", Add<TMPro.TextMeshPro>(keypad.transform, "Code")).Set("correctString", "1234").Set("errorTerm", "Wrong").Set("successTerm", "Right");
        for (int i = 0; i < 10; i++)
        {
            Buttons(keypad.transform, (i, new Vector3(0f, i == 0 ? -0.6f : -0.2f * ((i - 1) / 3), i == 0 ? 0f : 0.2f * ((i - 1) % 3 - 1))));
        }
        keypad.gameObject.AddComponent<LandmarkItem_Keypad>().connectedBehaviourID = keypad;
        keypad.gameObject.AddComponent<KeypadCompleteInteractQuest>().Set("connectedKeypad", keypad).Set("questEventBase", door);
    }

    private static void IslandRegion(Transform landmark)
    {
        Region region = Add<Region>(landmark, "Region");
        region.transform.localScale = new Vector3(60f, 40f, 60f);
        region.regionArea = Area(region.gameObject);
        Subregion subregion = Add<Subregion>(region.transform, "Island");
        subregion.regionArea = Area(subregion.gameObject);
        subregion.gameObject.AddComponent<SubregionComponent_Sound>().soundTypes.Add(SubregionComponent_SoundType.Island);
        subregion.gameObject.AddComponent<SubregionComponent_EnvironmentProbe>().probeSettings = Resources.Load<SO_EnvironmentProbe>("EnvironmentProbes/Island");
        subregion.gameObject.AddComponent<SubRegionComponent_Weather>();
        System.Type connection = typeof(SubRegionComponent_ObjectEnabler).GetNestedType("ObjectConnection", System.Reflection.BindingFlags.NonPublic);
        System.Collections.IList objects = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(connection));
        objects.Add(System.Activator.CreateInstance(connection).Set("obj", Child(landmark, "Fireflies")));
        subregion.gameObject.AddComponent<SubRegionComponent_ObjectEnabler>().Set("objects", objects);
        Subregion pocket = Add<Subregion>(region.transform, "AirPocket");
        pocket.transform.localPosition = new Vector3(0.2f, -0.15f, 0.2f);
        pocket.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        pocket.regionArea = Area(pocket.gameObject);
        pocket.gameObject.AddComponent<SubRegionComponent_OxygenBounds>().Set("surfaceOffset", 1f);
        GameObject crate = Child(landmark, "Crate");
        crate.transform.localPosition = new Vector3(12f, -7f, 12f);
        crate.AddComponent<WaterFloatOxygenBounds>();
    }

    private static AreaZone Area(GameObject go)
    {
        return go.AddComponent<AreaZone>().Set("boundsType", EnvironmentProbeBoundsType.Box);
    }

    private static PickupItem_Networked Pickup(GameObject go, ObjectSpawnType spawnType)
    {
        PickupItem_Networked pickup = go.AddComponent<PickupItem_Networked>();
        pickup.spawnType = spawnType;
        YieldHandler yield = pickup.gameObject.AddComponent<YieldHandler>();
        yield.Set("yieldAsset", new[] { new Cost { item = Resources.Load<Item_Base>("IItems/Plank"), amount = 3 } });
        PickupItem item = Usable(pickup.gameObject.AddComponent<PickupItem>(), new Vector3(0.6f, 0.6f, 0.6f));
        item.GetComponent<BoxCollider>().isTrigger = true;
        item.networkID = pickup;
        item.yieldHandler = yield;
        return pickup;
    }

    private static PickupItem_Networked DebrisPrefab()
    {
        PickupItem_Networked barrel = Pickup(Engine.CreatePrefab("Barrel"), ObjectSpawnType.Prefab);
        barrel.gameObject.AddComponent<WaterPointGetter>();
        barrel.gameObject.AddComponent<WaterFloatDravelin>().updatePerSecond = 10f;
        return barrel;
    }

    private static TreasurePoint TreasurePrefab()
    {
        GameObject prefab = Engine.CreatePrefab("TreasurePoint_Chest");
        PickupItem_Networked chest = Pickup(Child(prefab.transform, "Chest"), ObjectSpawnType.Prefab);
        TreasurePoint treasure = prefab.AddComponent<TreasurePoint>();
        treasure.pickupNetworked = chest;
        treasure.treasureChestAnimator = chest.gameObject.AddComponent<Animator>();
        treasure.revelationRadiusBuried = 30f;
        treasure.innerRadiusBuried = 1f;
        treasure.revelationRadiusGround = 60f;
        treasure.innerRadiusGround = 1f;
        treasure.Set("dirt", Add<TreasurePointDirt>(prefab.transform, "Dirt"));
        return treasure;
    }
}
