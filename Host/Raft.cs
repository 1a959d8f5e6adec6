using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static Block[] blockPrefabs;

    static partial void MainSceneRaft(Raft raft, Canvas canvas, CanvasHelper helper)
    {
        RaftBounds bounds = Child(raft.transform, "RaftBounds").AddComponent<RaftBounds>();
        raft.gameObject.AddComponent<RaftVelocityManager>();
        GameObject hull = Engine.CreatePrefab("RaftCollider");
        hull.AddComponent<BoxCollider>();
        GameObject pools = new GameObject("PoolManager");
        pools.SetActive(false);
        pools.AddComponent<PoolManager>().Set("pools", new[] { new PoolManager.Pool { name = "RaftCollider", prefab = hull } });
        pools.SetActive(true);
        Child(raft.transform, "RaftCollision").AddComponent<RaftCollisionManager>().Set("colliderPoolName", "RaftCollider").Set("body", raft.GetComponent<Rigidbody>())
            .Set("buoyancy", raft.GetComponent<Buoyancy>()).Set("raftBounds", bounds).Set("blockParent", raft.transform.Find("LockedPivot"));
        new GameObject("PipeGroupManager").AddComponent<PipeGroupManager>();
        new GameObject("TileBitmaskManager").AddComponent<TileBitmaskManager>();
        new GameObject("LiquidFuelManager").AddComponent<LiquidFuelManager>().fuelTypes = Resources.LoadAll<SO_FuelValue>("FuelValues");
        LayerMasks masks = new GameObject("LayerMasks").AddComponent<LayerMasks>();
        masks.groundMask = masks.groundMask_Raft = masks.blockcreatorOverlap = LayerMask.GetMask("Block");
        masks.raycastInteractable = LayerMask.GetMask("Default", "Item", "Block");
        ResearchInventory(canvas.transform);
        TextWriterManager writer = Add<TextWriterManager>(canvas.transform, "TextWriter").Set("inputField", Add<InputField>(canvas.transform, "TextWriterInput"));
        Add<Button>(writer.transform, "TextWriterDone").onClick.AddPersistentListener(writer, nameof(TextWriterManager.Button_Done));
        Transform lockedPivot = raft.transform.Find("LockedPivot");
        for (int i = 0; i < 4; i++)
        {
            Object.Instantiate(BlockPrefabs()[0], lockedPivot).transform.localPosition = new Vector3(i % 2, 0f, i / 2) * BlockCreator.BlockSize;
        }
    }

    static partial void PlayerPrefabRaft(Network_Player player)
    {
        BlockCreator creator = player.GetComponentInChildren<BlockCreator>(true).Set("blockPrefabs", BlockPrefabs());
        creator.gameObject.AddComponent<CookingStandManager>();
        Add<StorageManager>(player.transform, "StorageManager");
        Plant potato = Engine.CreatePrefab("PotatoPlant").AddComponent<Plant>().Set("growTimeSeconds", 3f).Set("waterDurationSeconds", 10f);
        potato.item = ItemAsset("Seed_Potato");
        potato.yieldItems = new[] { new Cost { item = ItemAsset("Raw_Potato"), amount = 2 } };
        Plant grass = Engine.CreatePrefab("GrassPlant").AddComponent<Plant>().Set("growTimeSeconds", 3f).Set("waterDurationSeconds", 10f);
        grass.item = ItemAsset("Seed_Grass");
        grass.yieldItems = new Cost[0];
        Add<PlantManager>(player.transform, "PlantManager").Set("plantPrefabs", new[] { potato, grass });

        Firework firework = Engine.CreatePrefab("FireworkRocket").AddComponent<Rigidbody>().gameObject.AddComponent<Firework>();
        firework.GetComponent<Rigidbody>().useGravity = false;
        firework.lifeTimeInterval = new Interval_Float(1f, 1f);
        firework.Set("fireworkCollider", firework.gameObject.AddComponent<BoxCollider>().Set("size", new Vector3(0.15f, 0.15f, 0.5f)))
            .Set("defaultColor", Resources.Load<SO_ColorValue>("ColorValues/White"))
            .Set("particleSystemPrefabs", new[] { Engine.CreatePrefab("FireworkExplosion").AddComponent<ParticleSystem>() });
        Add<Firework_Hand>(player.transform, "FireworkHand").Set("fireworkPrefab", firework);

        Anchor anchor = Engine.CreatePrefab("ThrownAnchor").AddComponent<Rigidbody>().gameObject.AddComponent<Anchor>();
        anchor.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        anchor.Set("waterFloat", anchor.gameObject.AddComponent<WaterFloatDravelin2>().Set("setToSurface", false));
        Anchor_Throwable throwable = Add<Anchor_Throwable>(player.transform, "AnchorThrowable").Set("anchorPrefab", anchor);
        throwable.anchorParent = throwable.transform;
        ItemInHand<Axe>(player, "Axe");
        ItemInHand<Paddle>(player, "Paddle");
    }

    /// <summary>The blocks BlockCreator builds, the foundation first.</summary>
    private static Block[] BlockPrefabs()
    {
        return blockPrefabs ??= new[] { Foundation() }.Concat(Grounded(Sail(), StationaryAnchor(), ThrowableAnchorStand(), SteeringWheel(), MotorWheel(), EngineControls(),
            CookingStand<CookingStand>("CookingStand", "Raw_Mackerel", "Raw_Potato", "Raw_Meat"), CookingStand<CookingStand_Purifier>("PurifierStand", "Cup_SaltWater"), CookingPot(),
            FuelTank(), PipeBlock(), BiofuelExtractor(), ElectricPurifier(), BatteryCharger(), Reciever(), Antenna(), ResearchTable(),
            Door(), Cupboard(), Storage(), Chair(), WetBrick(), Firework(), Sprinkler(), Sign(), Scarecrow(), Cropplot(), TikiTotem(), BedPrefab(), BirdsNestPrefab(), ZiplineBasePrefab())).Concat(new[]
        {
            TikiPiece<TikiPole_Piece>("Tiki_Feet", 0).block, TikiPiece<TikiPole_Piece>("Tiki_Mid1", 1).block, TikiPiece<TikiPole_Piece>("Tiki_Mid2", 2).block, TikiHead(), Recipe(),
            SharkBaitPrefab(), ChickenBlockPrefab()
        }).Concat(Grounded(Calendar(), Clock(), ColorMachine())).ToArray();
    }

    /// <summary>A block the hammer builds (but a pipe) stands on the floor of the foundation it is built on: its body and its parts
    /// (but the pipe joint, which stays on the block's grid point) are raised so that the body rests on the foundation's top.</summary>
    private static Block[] Grounded(params Block[] blocks)
    {
        foreach (Block block in blocks.Where(block => !block.buildableItem.settings_buildable.Placeable && block.GetComponent<BitmaskTile>() == null))
        {
            BoxCollider body = block.GetComponent<BoxCollider>();
            Vector3 rise = Vector3.up * (0.1f + body.size.y / 2f);
            body.center += rise;
            foreach (Transform part in block.transform.Cast<Transform>().Where(part => part.GetComponent<Pipe>() == null))
            {
                part.localPosition += rise;
            }
        }
        return blocks;
    }

    private static T BlockPrefab<T>(string item, Vector3 size, bool walkable = false) where T : Block
    {
        GameObject go = Engine.CreatePrefab(item);
        go.layer = LayerMask.NameToLayer("Block");
        go.AddComponent<BoxCollider>().size = size;
        go.AddComponent<MeshRenderer>();
        T block = go.AddComponent<T>();
        block.buildableItem = ItemAsset(item);
        block.Set("walkable", walkable);
        return block;
    }

    private static T Part<T>(Block block, string name = null) where T : Component
    {
        return name == null ? block.gameObject.AddComponent<T>() : Add<T>(block.transform, name);
    }

    /// <summary>A part the player aims at to use it: a box of the given size at the given place on the Item layer, with the RaycastInteractable that gathers its IRaycastables.</summary>
    private static T AimablePart<T>(T part, Vector3 localPosition, Vector3 size) where T : Component
    {
        part.transform.localPosition = localPosition;
        part.gameObject.layer = LayerMask.NameToLayer("Item");
        return Usable(part, size);
    }

    private static Block Sail()
    {
        Block block = BlockPrefab<Block>("Sail", new Vector3(1f, 2f, 0.5f));
        Part<Sail>(block).Set("animator", Part<Animator>(block)).Set("rotationTransform", Child(block.transform, "Rotation").transform)
            .Set("paintCollider", Child(block.transform, "PaintCollider")).Set("eventEmitter_sailFlap", Part<FMODUnity.StudioEventEmitter>(block))
            .Set("backwardAngle", new Interval_Float(225f, 135f)).Set("forwardAngle", new Interval_Float(315f, 45f));
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block StationaryAnchor()
    {
        Block block = BlockPrefab<Block>("Anchor_Stationary", new Vector3(1f, 1f, 1f));
        Rigidbody anchor = Part<Rigidbody>(block, "Anchor");
        Part<Anchor_Stationary>(block).Set("anchorBody", anchor).Set("joint", Part<SpringJoint>(block)).Set("anim", Part<Animator>(block))
            .Set("rope", Part<Rope>(block, "Rope").Set("lineRenderer", Part<LineRenderer>(block, "Line")))
            .Set("ropeConnectionPoint", Child(block.transform, "RopePoint").transform).Set("usePoint", block.transform)
            .Set("eventEmitter_WeighLoop", Part<FMODUnity.StudioEventEmitter>(block));
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block SteeringWheel()
    {
        Block block = BlockPrefab<Block>("SteeringWheel", new Vector3(1f, 1.5f, 0.5f));
        Part<SteeringWheel>(block).Set("wheelTransform", Child(block.transform, "Wheel").transform).Set("rudders", new Rudder[0]);
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block MotorWheel()
    {
        Block block = BlockPrefab<Block>("MotorWheel", new Vector3(1f, 1f, 1.5f));
        Tank tank = AimablePart(TankPart(block.transform, "FuelTank", block, FuelValue_FiltrationType.Fuel, 50f, "BioFuel"), new Vector3(0f, 0.55f, 0f), new Vector3(0.4f, 0.1f, 0.4f));
        Part<MotorWheel>(block).Set("fuelTank", tank).Set("wheelTransform", Child(block.transform, "Wheel").transform);
        return block;
    }

    private static Block EngineControls()
    {
        Block block = BlockPrefab<Block>("EngineControls", new Vector3(0.5f, 1f, 0.5f));
        EngineControls controls = Part<EngineControls>(block);
        controls.button_reversal = AimablePart(Part<InteractableButton_Networked>(block, "Reverse"), new Vector3(0.12f, 0.55f, 0f), new Vector3(0.2f, 0.1f, 0.2f));
        controls.button_invertPower = AimablePart(Part<InteractableButton_Networked>(block, "Power"), new Vector3(-0.12f, 0.55f, 0f), new Vector3(0.2f, 0.1f, 0.2f));
        controls.button_invertPower.buttonIndex = 1;
        return block;
    }

    private static Block CookingStand<T>(string item, params string[] cookables) where T : CookingStand
    {
        T stand = BlockPrefab<T>(item, new Vector3(1f, 1f, 1f));
        Part<RaycastInteractable>(stand);
        stand.fuel = FuelPart(stand.transform, 2);
        stand.particleController = Child(stand.transform, "Fire");
        CookingSlot slot = Part<CookingSlot>(stand, "Slot");
        slot.gameObject.layer = LayerMask.NameToLayer("Item");
        slot.transform.localPosition = new Vector3(0f, 0.39f, 0f);
        slot.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 0.4f);
        slot.Set("itemConnections", cookables.Select(cookable => new CookItemConnection
        {
            cookableItem = ItemAsset(cookable), rawItem = Child(slot.transform, cookable), cookedItem = Child(slot.transform, "Cooked" + cookable)
        }).ToList());
        return stand;
    }

    private static Item_Base ItemAsset(string name)
    {
        return Resources.Load<Item_Base>("IItems/" + name);
    }

    private static Fuel FuelPart(Transform parent, int maxFuel)
    {
        Fuel fuel = Add<Fuel>(parent, "Fuel").Set("fuelModels", new List<GameObject>()).Set("maxFuel", maxFuel);
        fuel.fuelItem = ItemAsset("Plank");
        return fuel;
    }

    private static Block CookingPot()
    {
        Block_CookingTable_Pot block = BlockPrefab<Block_CookingTable_Pot>("CookingPot", new Vector3(1f, 1f, 1f));
        CookingTable_Pot pot = Part<CookingTable_Pot>(block);
        block.Set("cookingPot", pot);
        pot.Set("finishedModel", Child(pot.transform, "Food")).Set("gooModel", Child(pot.transform, "Goo")).Set("pickupFoodItem", ItemAsset("Bowl_Empty"))
            .Set("fallbackRecipe", Resources.Load<SO_CookingTable_Recipe>("CookingPot_RecipeAssets/Goo"))
            .Set("anim", Part<Animator>(block)).Set("eventEmitter_cooking", Part<FMODUnity.StudioEventEmitter>(block));
        string[] ingredients = { "Raw_Mackerel", "Raw_Potato" };
        for (int i = 0; i < ingredients.Length; i++)
        {
            CookingTable_Slot slot = AimablePart(Add<CookingTable_Slot>(pot.transform, "Slot" + i).Set("index", i), new Vector3(i * 0.3f - 0.15f, 0.75f, 0.3f), new Vector3(0.2f, 0.1f, 0.3f));
            ItemModelConnection model = new ItemModelConnection { item = ItemAsset(ingredients[i]), model = Child(slot.transform, ingredients[i]) };
            slot.Set("objectEnabler", slot.gameObject.AddComponent<ItemObjectEnabler>().Set("itemConnections", new[] { model }));
        }
        AimablePart(FuelPart(pot.transform, 2).gameObject.AddComponent<FuelNetwork>().Set("reciever", pot), new Vector3(0f, 0.55f, -0.35f), new Vector3(0.6f, 0.1f, 0.2f));
        return block;
    }

    private static List<Item_Base> ItemList(string name)
    {
        return name == null ? new List<Item_Base>() : new List<Item_Base> { ItemAsset(name) };
    }

    private static Tank TankPart(Transform parent, string name, MonoBehaviour_ID_Network reciever, FuelValue_FiltrationType type, float capacity, string input = null, string output = null)
    {
        Tank tank = Add<Tank>(parent, name);
        tank.maxCapacity = capacity;
        tank.tankFiltrationType = type;
        tank.Set("messageReciever", reciever).Set("acceptableTypes", ItemList(input)).Set("acceptableOutputTypes", ItemList(output));
        if (output != null)
        {
            tank.Set("outputButton", Add<InteractableButton_Tank>(tank.transform, "Output").Set("tank", tank));
        }
        return tank;
    }

    private static Block FuelTank()
    {
        Block_Pipe block = BlockPrefab<Block_Pipe>("FuelTank", new Vector3(1f, 1f, 1f));
        Placeable_Tank placeable = Part<Placeable_Tank>(block);
        placeable.tank = AimablePart(TankPart(block.transform, "Tank", placeable, FuelValue_FiltrationType.Fuel, 20f, "BioFuel", "Canister_Empty"), new Vector3(0f, 0.55f, 0f), new Vector3(0.6f, 0.1f, 0.6f));
        AimablePart(placeable.tank.GetComponentInChildren<InteractableButton_Tank>(), new Vector3(0f, -0.55f, -0.55f), new Vector3(0.4f, 0.4f, 0.1f));
        Part<Pipe>(block, "Pipe");
        return block;
    }

    private static Block PipeBlock()
    {
        Block_Pipe block = BlockPrefab<Block_Pipe>("Pipe", new Vector3(0.3f, 0.3f, 1.5f));
        Transform model = Child(block.transform, "Model").transform;
        BitmaskTile tile = Part<BitmaskTile>(block).Set("bitmaskType", TileBitmaskType.Pipe_Fuel);
        tile.rotationTransform = model;
        tile.meshFilters = new[] { model.gameObject.AddComponent<MeshFilter>() };
        Part<Pipe>(block, "Pipe").Set("bitmaskTile", tile);
        return block;
    }

    private static FillContainerComponent Fill(Transform parent, string name)
    {
        return Add<FillContainerComponent>(parent, name).Set("transformToMove", Child(parent, name + "Level").transform).Set("localAxisValueInterval", new Interval_Float(1f, 0f));
    }

    private static Block BiofuelExtractor()
    {
        Block block = BlockPrefab<Block>("BiofuelExtractor", new Vector3(1f, 1f, 1f));
        Placeable_BiofuelExtractor extractor = Part<Placeable_BiofuelExtractor>(block, "Extractor");
        extractor.honeyTank = AimablePart(TankPart(extractor.transform, "Honey", extractor, FuelValue_FiltrationType.Organic, 5f, "Honey"), new Vector3(0.25f, 0.55f, -0.35f), new Vector3(0.3f, 0.1f, 0.25f));
        extractor.processingTank = AimablePart(TankPart(extractor.transform, "Processing", extractor, FuelValue_FiltrationType.Organic, 20f, "Raw_Potato"), new Vector3(-0.25f, 0.55f, 0f), new Vector3(0.4f, 0.1f, 0.6f));
        extractor.outputTank = TankPart(extractor.transform, "Output", extractor, FuelValue_FiltrationType.Fuel, 1f);
        extractor.outputTank.harvestSetting = Tank.HarvestSetting.FULL;
        extractor.outputButton = AimablePart(Add<BlockButton>(extractor.transform, "OutputButton"), new Vector3(0.25f, 0.55f, 0f), new Vector3(0.3f, 0.1f, 0.3f));
        extractor.itemTypeOnHarvest = ItemAsset("BioFuel");
        extractor.Set("outputCollider", extractor.outputButton.GetComponent<BoxCollider>()).Set("emitter_processTank", Part<FMODUnity.StudioEventEmitter>(block))
            .Set("fillContainer_processedResourceTank", Fill(extractor.transform, "OutputFill")).Set("fillContainer_processing", Fill(extractor.transform, "ProcessingFill"))
            .Set("fillContainer_honey", Fill(extractor.transform, "HoneyFill")).Set("smokeParticles", Part<ParticleSystem>(block, "Smoke"))
            .Set("dripParticles", Part<ParticleSystem>(block, "Drip")).Set("emitter_drip", Part<FMODUnity.StudioEventEmitter>(block));
        return block;
    }

    private static Battery BatteryPart(Transform parent, string name, MonoBehaviour_ID_Network reciever, int index = 0)
    {
        Battery battery = Add<Battery>(parent, name);
        return battery.Set("batteryIndex", index).Set("networkBehaviourID", reciever).Set("batteryItem", ItemAsset("Battery")).Set("batteryObj", Child(battery.transform, "Model"));
    }

    private static Block ElectricPurifier()
    {
        Block_ElectricPurifier block = BlockPrefab<Block_ElectricPurifier>("ElectricPurifier", new Vector3(1f, 1f, 1f));
        Electric_Purifier purifier = block.purifier = Part<Electric_Purifier>(block, "Purifier");
        purifier.tank = TankPart(purifier.transform, "Tank", purifier, FuelValue_FiltrationType.Water, 10f);
        purifier.battery = AimablePart(BatteryPart(purifier.transform, "Battery", purifier), new Vector3(0f, 0.55f, 0f), new Vector3(0.4f, 0.1f, 0.4f));
        purifier.waterGaugeFill = Add<ObjectScaler>(purifier.transform, "Gauge");
        purifier.waterGaugeFill.Set("transformToScale", purifier.waterGaugeFill.transform);
        purifier.pumpTimer = new TimerEventer(2f);
        return block;
    }

    private static Block BatteryCharger()
    {
        Block block = BlockPrefab<Block>("BatteryCharger", new Vector3(1f, 1f, 1f));
        BatteryCharger charger = Part<BatteryCharger>(block, "Charger");
        charger.chargeTriggerRate = 2f;
        charger.batteryL = AimablePart(BatteryPart(charger.transform, "BatteryL", charger), new Vector3(-0.25f, 0.55f, 0.1f), new Vector3(0.3f, 0.1f, 0.3f));
        charger.batteryR = AimablePart(BatteryPart(charger.transform, "BatteryR", charger, 1), new Vector3(0.25f, 0.55f, 0.1f), new Vector3(0.3f, 0.1f, 0.3f));
        ObjectEnabler Lights(string name)
        {
            ObjectEnabler lights = Add<ObjectEnabler>(charger.transform, name);
            lights.objectsToToggle = new[] { Child(lights.transform, "Off"), Child(lights.transform, "Full"), Child(lights.transform, "Charging") };
            return lights;
        }
        charger.lightAlternatorL = Lights("LightL");
        charger.lightAlternatorR = Lights("LightR");
        charger.fuelTank = AimablePart(TankPart(charger.transform, "Tank", charger, FuelValue_FiltrationType.Fuel, 10f, "BioFuel"), new Vector3(0f, 0.55f, -0.35f), new Vector3(0.6f, 0.1f, 0.2f));
        charger.animator = Part<Animator>(block);
        charger.smokeParticles = Part<ParticleSystem>(block, "Smoke");
        charger.Set("eventEmitter_charging", new StudioEventEmitterSustain { eventEmitter = Part<FMODUnity.StudioEventEmitter>(block) });
        return block;
    }

    private static Block Reciever()
    {
        Block block = BlockPrefab<Block>("Reciever", new Vector3(1f, 1f, 1f));
        Reciever reciever = Part<Reciever>(block, "Reciever");
        reciever.battery = AimablePart(BatteryPart(reciever.transform, "Battery", reciever), new Vector3(0f, 0.55f, 0.3f), new Vector3(0.3f, 0.1f, 0.3f));
        reciever.sockets = new[] { 0, 1, 2 }.Select(i => Child(reciever.transform, "Socket" + i).transform).ToArray();
        for (int i = 0; i < 3; i++)
        {
            AimablePart(Add<InteractableButton_Networked>(reciever.transform, "Button" + i), new Vector3(i * 0.3f - 0.3f, 0.55f, -0.25f), new Vector3(0.2f, 0.1f, 0.2f)).buttonIndex = i;
        }
        Reciever_Dot dot = Engine.CreatePrefab("RecieverDot").AddComponent<Reciever_Dot>();
        dot.gameObject.AddComponent<RectTransform>();
        dot.Set("dotNumberText", Add<Text>(dot.transform, "Number")).Set("dotImage", dot.gameObject.AddComponent<Image>());
        reciever.Set("dotPrefab", dot).Set("radarParent", Add<RectTransform>(reciever.transform, "Radar")).Set("frequencyText", Add<TextMeshPro>(reciever.transform, "Frequency"));
        return block;
    }

    private static Block Antenna()
    {
        Block block = BlockPrefab<Block>("Antenna", new Vector3(0.5f, 2f, 0.5f));
        Part<Reciever_Antenna>(block).Set("wire", Part<Rope>(block, "Wire").Set("lineRenderer", Part<LineRenderer>(block, "WireLine")))
            .Set("light_Off", Child(block.transform, "Off")).Set("light_Green", Child(block.transform, "Green")).Set("light_Red", Child(block.transform, "Red"));
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block Door()
    {
        Block block = BlockPrefab<Block>("Door", new Vector3(1.5f, 2f, 0.2f));
        BoxCollider doorCollider = Part<BoxCollider>(block, "DoorCollider");
        doorCollider.size = new Vector3(1f, 1.9f, 0.1f);
        doorCollider.gameObject.layer = block.gameObject.layer;
        AimablePart(Part<Door>(block, "Door"), Vector3.zero, new Vector3(1f, 1.9f, 0.25f)).Set("animator", Part<Animator>(block)).Set("doorCollider", doorCollider);
        return block;
    }

    private static Block Cupboard()
    {
        Block_Interactable block = BlockPrefab<Block_Interactable>("Cupboard", new Vector3(1f, 1f, 0.5f));
        Part<Placeable_Interactable_OpenClose>(block).Set("blockInteractable", block).Set("button", AimablePart(Part<InteractableButton_Networked>(block, "Button"), new Vector3(0f, 0f, -0.3f), new Vector3(0.8f, 0.8f, 0.1f)))
            .Set("currentIndex", 1).Set("animator", Part<Animator>(block)).Set("boolParameter", "Open");
        return block;
    }

    private static Block WetBrick()
    {
        Brick_Wet brick = BlockPrefab<Brick_Wet>("Brick_Wet", new Vector3(0.4f, 0.2f, 0.4f));
        Part<RaycastInteractable>(brick);
        brick.Set("filter", Part<MeshFilter>(brick)).Set("dryMesh", new Mesh());
        brick.dryTimeSeconds = 3f;
        brick.pickup = new Cost { item = ItemAsset("Brick_Dry"), amount = 1 };
        return brick;
    }

    private static Block Firework()
    {
        Block_Firework block = BlockPrefab<Block_Firework>("Firework", new Vector3(0.3f, 1f, 0.3f));
        block.Set("fireworkModel", Child(block.transform, "Rocket")).Set("fuseParticle", Part<ParticleSystem>(block, "Fuse"))
            .Set("emitter_fuse", Part<FMODUnity.StudioEventEmitter>(block)).Set("fuseTime", 1f);
        Part<PlaceableFirework>(block);
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block Scarecrow()
    {
        Block block = BlockPrefab<Block>("Scarecrow", new Vector3(0.5f, 2f, 0.5f));
        block.tag = "Scarecrow";
        Rigidbody Part(int i)
        {
            Rigidbody body = Add<Rigidbody>(block.transform, "Part" + i);
            body.isKinematic = true;
            body.gameObject.AddComponent<OnCollisionPlaySound>();
            body.gameObject.AddComponent<WaterFloatDravelin_Rigidbody>().Set("body", body).enabled = false;
            return body;
        }
        Part<Scarecrow>(block).Set("parts", new List<Rigidbody> { Part(0), Part(1), Part(2) });
        return block;
    }

    private static Block Sprinkler()
    {
        Block block = BlockPrefab<Block>("Sprinkler", new Vector3(0.5f, 1f, 0.5f));
        Sprinkler sprinkler = Part<Sprinkler>(block, "Sprinkler").Set("sprinkleInterval", 2f);
        sprinkler.battery = AimablePart(BatteryPart(sprinkler.transform, "Battery", sprinkler), new Vector3(-0.12f, 0.55f, 0f), new Vector3(0.2f, 0.1f, 0.4f));
        sprinkler.waterTank = AimablePart(TankPart(sprinkler.transform, "Tank", sprinkler, FuelValue_FiltrationType.Water, 5f, "Cup_Water"), new Vector3(0.12f, 0.55f, 0f), new Vector3(0.2f, 0.1f, 0.4f));
        return block;
    }

    private static Block Cropplot()
    {
        Block block = BlockPrefab<Block>("Cropplot", new Vector3(1.5f, 0.5f, 1.5f));
        block.tag = "Cropplot";
        block.gameObject.layer = LayerMask.NameToLayer("Item");
        BoxCollider blockCollider = Part<BoxCollider>(block, "BlockCollider");
        blockCollider.size = block.GetComponent<BoxCollider>().size;
        blockCollider.gameObject.layer = LayerMask.NameToLayer("Block");
        blockCollider.tag = "Cropplot";
        Part<Cropplot>(block).plantationSlots.Add(AimablePart(Part<PlantationSlot>(block, "Slot"), new Vector3(0f, 0.3f, 0f), new Vector3(0.5f, 0.1f, 0.5f)));
        return block;
    }

    private static void ResearchInventory(Transform canvas)
    {
        Inventory_ResearchTable inventory = Add<Inventory_ResearchTable>(canvas.Find("Inventory") ?? canvas, "ResearchTable");
        inventory.gridLayoutGroup = Add<GridLayoutGroup>(inventory.transform, "Grid");
        Slot slot = Engine.CreatePrefab("ResearchSlot").AddComponent<RectTransform>().gameObject.AddComponent<Slot>();
        slot.imageComponent = Add<Image>(slot.transform, "Image");
        slot.textComponent = Add<Text>(slot.transform, "Amount");
        inventory.slotPrefab = slot.gameObject;
        ResearchMenuItem item = Engine.CreatePrefab("ResearchMenuItem").AddComponent<ResearchMenuItem>();
        item.Set("itemNameText", Add<Text>(item.transform, "Name")).Set("itemImage", Add<Image>(item.transform, "Image"))
            .Set("learnButton", Add<Button>(item.transform, "Learn")).Set("learnedObject", Child(item.transform, "Learned"));
        item.GetComponentInChildren<Button>().onClick.AddPersistentListener(item, nameof(ResearchMenuItem.Button_Learn));
        Button research = Add<Button>(inventory.transform, "Research");
        research.onClick.AddPersistentListener(inventory, nameof(Inventory_ResearchTable.Button_Research));
        inventory.Set("menuItemPrefab", item).Set("menuItemParent", Child(inventory.transform, "MenuItems").transform);
    }

    private static Block ResearchTable()
    {
        Block block = BlockPrefab<Block>("ResearchTable", new Vector3(1.5f, 1f, 1f));
        Part<ResearchTable>(block).Set("animator", Part<Animator>(block));
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block Storage()
    {
        Storage_Small storage = BlockPrefab<Storage_Small>("Storage_Small", new Vector3(1f, 0.8f, 0.6f));
        Part<RaycastInteractable>(storage);
        storage.anim = Part<Animator>(storage);
        storage.inventoryPrefab = Engine.CreatePrefab("StorageInventory").AddComponent<Inventory>();
        for (int i = 0; i < 10; i++)
        {
            InventorySlot(storage.inventoryPrefab.transform, "Slot" + i, SlotType.Normal);
        }
        return storage;
    }

    private static Block Chair()
    {
        Block block = BlockPrefab<Block>("Chair", new Vector3(0.6f, 1f, 0.6f));
        AttachPlayer seat = Part<AttachPlayer>(block, "Seat");
        seat.firstPersonParent = seat.thirdPersonParent = seat.transform;
        seat.stopCarryPlayerTransform = Child(block.transform, "ExitPoint").transform;
        Part<RaycastInteractable>(block);
        Part<PlayerSeat>(block).Set("networkBehaviour", Part<Chair>(block)).Set("seats", new[] { seat });
        block.GetComponent<Chair>().Set("multiplePlayerSeat", block.GetComponent<PlayerSeat>());
        return block;
    }

    private static Block Sign()
    {
        Block block = BlockPrefab<Block>("Sign", new Vector3(1f, 1f, 0.2f));
        Part<RaycastInteractable>(block);
        Part<TrophyTextwriter>(block).Set("textMesh", Part<TMPro.TextMeshPro>(block, "Text"));
        return block;
    }

    private static Block Calendar()
    {
        Block block = BlockPrefab<Block>("Calendar", new Vector3(0.6f, 0.8f, 0.1f));
        Part<Calendar>(block).Set("textMesh", Part<TextMeshPro>(block, "Day"));
        return block;
    }

    /// <summary>A stand whose ColorMachine fuels it while the raft moves: it turns flower seeds into the paints of their colours.</summary>
    private static Block ColorMachine()
    {
        Block stand = CookingStand<CookingStand>("ColorMachine", "Seed_Flower_Red", "Seed_Flower_Yellow", "Seed_Flower_Blue", "Seed_Flower_White", "Seed_Flower_Black");
        Part<ColorMachine>(stand).Set("animator", Part<Animator>(stand)).Set("waterSpeedInterval", new Interval_Float(1f, 0f))
            .Set("barrelSpeedInterval", new Interval_Float(1f, 0f)).Set("barrelTransform", Child(stand.transform, "Barrel").transform);
        return stand;
    }

    private static Block Clock()
    {
        Block block = BlockPrefab<Block>("Clock", new Vector3(0.6f, 0.6f, 0.1f));
        Part<Clock>(block).Set("pointer", Child(block.transform, "Pointer").transform);
        return block;
    }

    private static T TikiPiece<T>(string item, int index) where T : TikiPole_Piece
    {
        Block block = BlockPrefab<Block>(item, new Vector3(0.5f, 0.2f, 0.5f));
        BoxCollider model = Part<BoxCollider>(block, "Model");
        model.size = new Vector3(0.5f, 0.45f, 0.5f);
        model.center = new Vector3(0f, 0.25f, 0f);
        model.gameObject.layer = block.gameObject.layer;
        T piece = Part<T>(block).Set("tikiPoleIndex", (TikiPole_Piece.TIKIPIECEINDEX)index);
        piece.block = block;
        return piece;
    }

    private static Block TikiHead()
    {
        TikiPole_Head head = TikiPiece<TikiPole_Head>("Tiki_Head", 3).Set("completedTotem", ItemAsset("TikiTotem")).Set("tikiMask", ItemAsset("TikiMask"));
        head.Set("emitter_spin", new StudioEventEmitterSustain { eventEmitter = Part<FMODUnity.StudioEventEmitter>(head.block) });
        return head.block;
    }

    private static Block TikiTotem()
    {
        Block block = BlockPrefab<Block>("TikiTotem", new Vector3(0.5f, 4f, 0.5f));
        TrophyHolder.TrophyModel mask = new TrophyHolder.TrophyModel { item = ItemAsset("TikiMask"), model = Child(block.transform, "Mask") };
        mask.model.SetActive(false);
        AimablePart(Part<TrophyHolder>(block, "Holder"), new Vector3(0f, 1.5f, -0.3f), new Vector3(0.4f, 0.4f, 0.1f)).Set("trophyModels", new[] { mask });
        return block;
    }

    private static Block Recipe()
    {
        Block block = BlockPrefab<Block>("Recipe_FishStew", new Vector3(0.5f, 0.7f, 0.1f));
        CostCollection costs = Part<CostCollection>(block, "Ingredients");
        BuildingUI_CostBox_Sub sub = Engine.CreatePrefab("RecipeIngredient").AddComponent<RectTransform>().gameObject.AddComponent<BuildingUI_CostBox_Sub>();
        sub.itemImage = Add<Image>(sub.transform, "Icon");
        BuildingUI_CostBox[] boxes = Enumerable.Range(0, 2).Select(i => (BuildingUI_CostBox)Add<BuildingUI_CostBox_CookingpotRecipe>(costs.transform, "Cost" + i)).ToArray();
        foreach (BuildingUI_CostBox box in boxes)
        {
            box.Set("subPrefab", sub).Set("subParent", box.transform).Set("labelTextMeshPro", Add<TMPro.TextMeshProUGUI>(box.transform, "Amount"));
        }
        costs.Set("costBoxes", boxes);
        Part<CookingTable_Recipe_UI>(block).Set("showRecipeInStart", true).Set("recipe", Resources.Load<SO_CookingTable_Recipe>("CookingPot_RecipeAssets/FishStew"))
            .Set("costCollection", costs).Set("recipeTypeLabel", Part<TMPro.TextMeshProUGUI>(block, "Type")).Set("recipeLabel", Part<TMPro.TextMeshProUGUI>(block, "Name"))
            .Set("recipeImage", Part<Image>(block, "Image"));
        return block;
    }

    private static Block ThrowableAnchorStand()
    {
        Block block = BlockPrefab<Block>("Anchor_Throwable", new Vector3(0.5f, 0.5f, 0.5f));
        Part<Anchor_Throwable_Stand>(block).Set("pickupModel", Child(block.transform, "Hook")).Set("ropeConnectionTransform", Child(block.transform, "RopePoint").transform)
            .Set("rope", Part<Rope>(block, "Rope").Set("lineRenderer", Part<LineRenderer>(block, "Line")));
        Part<RaycastInteractable>(block);
        return block;
    }

    private static Block Foundation()
    {
        Block block = BlockPrefab<Block>("Foundation", new Vector3(1.5f, 0.2f, 1.5f), true);
        block.tag = "Foundation";
        block.itemToReturnOnDestroy = ItemAsset("Plank");
        BoxCollider quad = Part<BoxCollider>(block, "BuildQuad");
        quad.gameObject.layer = block.gameObject.layer;
        quad.isTrigger = true;
        quad.size = new Vector3(3f * BlockCreator.BlockSize, 0.01f, 3f * BlockCreator.BlockSize);
        quad.center = new Vector3(0f, -0.2f, 0f);
        return block;
    }
}
