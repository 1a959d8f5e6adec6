using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UltimateWater;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void LandmarkPuzzles(Transform landmark)
    {
        new GameObject("QuestItemManager").AddComponent<QuestItemManager>();
        Object.FindObjectOfType<Water>().gameObject.AddComponent<Network_Water>();
        Object.FindObjectOfType<LayerMasks>().playerMask = LayerMask.GetMask("LocalPlayer", "RemotePlayer");
        Elevator(landmark);
        TokenBox(landmark);
        VendingMachine(landmark);
        CockpitLaunch(landmark);
        TapeChallenge(landmark);
        ToolBoard(landmark);
        WaterLoggedHatch(landmark);
        WaterWell(landmark);
        SinkingPlatform(landmark);
        Bomb(landmark);
        LaserChallenge(landmark);
        RotatablePiece(landmark, "ChallengePipe", new Vector3(-16f, 2f, -4f), new Vector3(2f, 0.5f, 0.5f), Vector3.up);
        ClawMachine(landmark);
    }

    private static T Placed<T>(Transform parent, string name, Vector3 localPosition) where T : Component
    {
        T component = Add<T>(parent, name);
        component.transform.localPosition = localPosition;
        return component;
    }

    private static Transform Spot(Transform parent, string name, Vector3 localPosition)
    {
        Transform spot = Child(parent, name).transform;
        spot.localPosition = localPosition;
        return spot;
    }

    private static void Buttons(Transform parent, params (int index, Vector3 position)[] buttons)
    {
        foreach ((int index, Vector3 position) in buttons)
        {
            Usable(Placed<InteractableButton_Networked>(parent, "Button" + index, position), new Vector3(0.1f, 0.1f, 0.1f)).buttonIndex = index;
        }
    }

    /// <summary>A part the player's ray reaches: its collider, and the RaycastInteractable that gathers its IRaycastables.</summary>
    private static T Usable<T>(T part, Vector3 size) where T : Component
    {
        part.gameObject.AddComponent<BoxCollider>().size = size;
        part.gameObject.AddComponent<RaycastInteractable>();
        return part;
    }

    private static SO_QuestItem QuestItemAsset(QuestItemType type)
    {
        return Resources.Load<SO_QuestItem>("QuestItems/" + type);
    }

    /// <summary>A quest interactable with its closed and open states, saved with the landmark.</summary>
    private static QuestInteractable QuestObject(Transform parent, string name, Vector3 localPosition, params QuestEventBase.InteractRequirementItem[] requirements)
    {
        return QuestObject<LandmarkItem_Quest>(Spot(parent, name, localPosition).gameObject, requirements);
    }

    private static QuestInteractable QuestObject<TItem>(GameObject go, params QuestEventBase.InteractRequirementItem[] requirements) where TItem : LandmarkItem_Quest
    {
        TItem item = go.AddComponent<TItem>();
        QuestInteractable quest = Usable(go.AddComponent<QuestInteractable>(), new Vector3(0.4f, 0.4f, 0.4f));
        quest.Set("objectStates", new[] { Child(quest.transform, "Closed"), Child(quest.transform, "Open") });
        quest.interactRequirement.AddRange(requirements);
        item.connectedBehaviourID = quest;
        return quest;
    }

    private static void Elevator(Transform landmark)
    {
        Elevator elevator = Placed<Elevator>(landmark, "Elevator", new Vector3(-14f, 1f, 12f));
        Transform cabin = Child(elevator.transform, "Cabin").transform;
        BoxCollider cabinFloor = cabin.gameObject.AddComponent<BoxCollider>();
        cabinFloor.size = new Vector3(3f, 0.2f, 3f);
        cabinFloor.center = new Vector3(0f, -0.1f, 0f);
        Buttons(cabin, (0, new Vector3(1f, 1.2f, 1f)), (1, new Vector3(1f, 1.6f, 1f)));
        Add<ElevatorFloorDisplay>(cabin, "Display").gameObject.AddComponent<TextMeshPro>();
        ElevatorFloor[] floors = new ElevatorFloor[2];
        for (int i = 0; i < floors.Length; i++)
        {
            floors[i] = Placed<ElevatorFloor>(elevator.transform, "Floor" + i, new Vector3(0f, i * 6f, 0f)).Set("doorAnimator", Add<Animator>(elevator.transform, "Door" + i));
            floors[i].displayFloorNumber = i;
            floors[i].teleportPoint = floors[i].transform;
            floors[i].gizmoBox = Placed<GizmoBox>(floors[i].transform, "Inside", new Vector3(0f, 1.5f, 0f)).Set("size", new Vector3(3f, 3f, 3f));
        }
        elevator.Set("transformToMove", cabin).Set("floors", floors).Set("insideDoor", cabin.gameObject.AddComponent<Animator>());
        elevator.gameObject.AddComponent<LandmarkItem_Elevator>().connectedBehaviourID = elevator;
    }

    private static void TokenBox(Transform landmark)
    {
        QuestInteractable box = QuestObject(landmark, "TokenBox", new Vector3(-6f, 1.5f, 16f));
        QuestInteractable_ComponentData_Inventory tokens = new QuestInteractable_ComponentData_Inventory();
        tokens.questItemYield.Add(new QuestItem(QuestItemAsset(QuestItemType.Tangaroa_Token), 2));
        box.gameObject.AddComponent<QuestInteractableComponent_Inventory>().dataComponents = new[] { tokens };
    }

    private static void VendingMachine(Transform landmark)
    {
        VendingMachine machine = Placed<VendingMachine>(landmark, "VendingMachine", new Vector3(-9f, 1f, 16f));
        Buttons(machine.transform, (9, new Vector3(0f, 0.5f, 1f)));
        machine.hatchButton = machine.transform.Find("Button9").GetComponent<InteractableButton_Networked>();
        machine.hatchButton.gameObject.SetActive(false);
        VendingMachine_Element tape = Add<VendingMachine_Element>(machine.transform, "Tape");
        Buttons(tape.transform, (0, new Vector3(0f, 1f, 1f)));
        tape.networked_button = tape.GetComponentInChildren<InteractableButton_Networked>();
        tape.interactRequirement = new QuestEventBase.InteractRequirementItem { questItem = QuestItemAsset(QuestItemType.Tangaroa_Token) };
        tape.itemExtract = new QuestEventBase.InteractRequirementItem { questItem = QuestItemAsset(QuestItemType.Tangaroa_Tape) };
        // The token slot, whose requirement MissingQuestItemFixer reads to give back the tokens of an opened box: filled once the
        // machine has taken tokens for the tape, and saved with the landmark, so that spent tokens are not given back
        QuestEventBase slot = Placed<QuestEventBase>(tape.transform, "TokenSlot", new Vector3(0.5f, 1f, 1f));
        slot.interactRequirement.Add(tape.interactRequirement);
        slot.gameObject.AddComponent<LandmarkItem_Quest>().connectedBehaviourID = slot;
        tape.networked_button.OnButtonPressed += () => slot.SetObjectState(1);
        tape.Set("requirementLabel", Add<TextMeshProUGUI>(tape.transform, "Cost")).Set("requirementImage", Add<Image>(tape.transform, "CostImage"))
            .Set("outputImage", Add<Image>(tape.transform, "Image")).Set("outputCountLabel", Add<TextMeshProUGUI>(tape.transform, "Count"));
        machine.Set("animator", machine.gameObject.AddComponent<Animator>()).Set("vendingElements", new[] { tape })
            .Set("checkPlayerDistanceTimer", new TimerEventer(1f)).Set("canvasParent", Child(machine.transform, "Canvas"));
        machine.gameObject.AddComponent<LandmarkItem_VendingMachine>().connectedBehaviourID = machine;
    }

    private static void CockpitLaunch(Transform landmark)
    {
        TangaroaCockpitLaunch launch = Placed<TangaroaCockpitLaunch>(landmark, "CockpitLaunch", new Vector3(14f, 1f, 4f));
        Transform cockpit = Child(launch.transform, "Cockpit").transform;
        cockpit.gameObject.AddComponent<Animator>();
        Keypad keypad = Placed<Keypad>(launch.transform, "Keypad", new Vector3(-2f, 0.5f, 0f));
        keypad.Set("codeTextMesh", Add<TextMeshPro>(keypad.transform, "Code")).Set("correctString", "42").Set("errorTerm", "Wrong").Set("successTerm", "Launch");
        Buttons(keypad.transform, (2, new Vector3(0f, 0f, -0.15f)), (4, new Vector3(0f, 0f, 0.15f)));
        keypad.gameObject.AddComponent<LandmarkItem_Keypad>().connectedBehaviourID = keypad;
        AnimationCurve still = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        launch.Set("totalCurveTime", 2f).Set("offsetFromCenter", 12f).Set("yPositionCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 15f), new Keyframe(1f, -1f)))
            .Set("offsetVelocityCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)).Set("xRotationCurve", AnimationCurve.Linear(0f, 0f, 1f, 30f)).Set("yRotationCurve", still).Set("zRotationCurve", still)
            .Set("playLaunchTimeline", 0.2f).Set("playWaterSplashTimeline", 0.9f).Set("particle_launch", Add<ParticleSystem>(launch.transform, "LaunchSmoke")).Set("particle_waterSplash", Add<ParticleSystem>(launch.transform, "Splash"))
            .Set("launchKeypad", keypad).Set("transformToMove", cockpit).Set("flotationObject", Child(cockpit, "Flotation")).Set("emitter_Launch", Add<StudioEventEmitter>(launch.transform, "LaunchSound"));
        cockpit.Find("Flotation").gameObject.SetActive(false);
        launch.gameObject.AddComponent<LandmarkItem_TangaroaCockpitLaunch>().connectedBehaviourID = launch;
    }

    private static void TapeChallenge(Transform landmark)
    {
        TapeChallenge challenge = Placed<TapeChallenge>(landmark, "TapeChallenge", new Vector3(0f, 1f, 14f));
        QuestInteractable cable = QuestObject(challenge.transform, "Cable", new Vector3(0f, 1f, 0f),
            new QuestEventBase.InteractRequirementItem { questItem = QuestItemAsset(QuestItemType.Tangaroa_Tape) });
        DamageArea_Tick water = Placed<DamageArea_Tick>(challenge.transform, "ElectricWater", new Vector3(0f, 1f, 0f)).Set("boundsType", EnvironmentProbeBoundsType.Box);
        water.transform.localScale = new Vector3(4f, 2f, 4f);
        challenge.intervaller_electricity = Add<Intervaller>(challenge.transform, "Electricity");
        challenge.Set("tapeInteractables", new[] { cable }).Set("environmentLightAffector", Add<EnvironmentLightAffector>(challenge.transform, "Lights"))
            .Set("particle_electricity", Add<ParticleSystem>(challenge.transform, "Sparks")).Set("electricityWaterRenderer", Add<MeshRenderer>(water.transform, "Surface"))
            .Set("damageArea", water).Set("emitter_ElectricityWater", Add<StudioEventEmitter>(challenge.transform, "ElectricitySound"));
    }

    private static void ToolBoard(Transform landmark)
    {
        BrunosToolBoard board = Placed<BrunosToolBoard>(landmark, "BrunosToolBoard", new Vector3(6f, 1.5f, 16f));
        QuestInteractable[] slots =
        {
            QuestObject(board.transform, "HammerSlot", new Vector3(-0.5f, 0f, 0f), new QuestEventBase.InteractRequirementItem { inventoryItem = ItemAsset("Hammer") }),
            QuestObject(board.transform, "AxeSlot", new Vector3(0.5f, 0f, 0f), new QuestEventBase.InteractRequirementItem { inventoryItem = ItemAsset("Axe") }),
        };
        board.Set("toolslots", slots).Set("animator", board.gameObject.AddComponent<Animator>())
            .Set("toolboardNoShimmer", Child(board.transform, "NoShimmer")).Set("toolboardShimmer", Child(board.transform, "Shimmer"));
        board.hiddenNoteCollider = Add<BoxCollider>(board.transform, "HiddenNote");
        board.eventRef_toolboardFall_sound = "event:/ToolboardFall";
    }

    private static void WaterLoggedHatch(Transform landmark)
    {
        GameObject go = Spot(landmark, "WaterLoggedHatch", new Vector3(12f, 1.5f, 14f)).gameObject;
        QuestInteractable interactable = QuestObject<LandmarkItem_WaterLoggedHatch>(go);
        LandmarkItem_WaterLoggedHatch hatch = go.GetComponent<LandmarkItem_WaterLoggedHatch>();
        ((UnityEngine.Events.UnityEvent)typeof(QuestEventBase).GetField("onInteractSuccess", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(interactable))
            .AddPersistentListener(hatch, nameof(LandmarkItem_WaterLoggedHatch.HatchInteract));
        Transform room = Child(go.transform, "Room").transform;
        room.localPosition = new Vector3(0f, -4f, 0f);
        hatch.ladderCollider = Add<BoxCollider>(room, "Ladder");
        hatch.fillComponent = Fill(room, "Water", -3f);
        hatch.objEnablersToToggle = new[] { Add<ObjectEnabler>(room, "Drips") };
        hatch.objEnablersToToggle[0].objectsToToggle = new[] { Child(room, "Drip") };
        GameObject plane = Child(room, "WaterPlane");
        plane.SetActive(false);
        hatch.Set("waterPlane", plane).Set("particles", Add<ParticleSystem>(room, "Splash"))
            .Set("emitter_Hatch", new StudioEventEmitterSustain { eventEmitter = Emitter(room, "HatchWater") }).Set("emitter_WaterHitFloor", new StudioEventEmitterSustain { eventEmitter = Emitter(room, "WaterHitFloor") });
    }

    private static FillContainerComponent Fill(Transform parent, string name, float emptyHeight)
    {
        FillContainerComponent fill = Add<FillContainerComponent>(parent, name);
        return fill.Set("transformToMove", Child(fill.transform, "Surface").transform).Set("localAxisValueInterval", new Interval_Float(0f, emptyHeight));
    }

    private static void WaterWell(Transform landmark)
    {
        Landmark_WaterWell well = Placed<Landmark_WaterWell>(landmark, "WaterWell", new Vector3(16f, 1f, 10f));
        well.Set("waterCollisionCollider", Add<BoxCollider>(well.transform, "DryBottom"));
        well.fillCounter = Add<FillCounter>(well.transform, "Counter").Set("maxAmount", 10f);
        well.fillContainers = new List<FillContainerComponent> { Fill(well.transform, "Water", -4f) };
        well.pickupInWaterCollider = Add<BoxCollider>(well.transform, "PickupInWater");
        well.pickupInWaterCollider.enabled = false;
        FillTankParticleCollision inlet = Add<FillTankParticleCollision>(well.transform, "Inlet");
        inlet.fillCounter = well.fillCounter;
        BoxCollider opening = inlet.gameObject.AddComponent<BoxCollider>();
        opening.isTrigger = true;
        opening.size = new Vector3(2f, 0.1f, 2f);
        LandmarkItemWaterWell item = well.gameObject.AddComponent<LandmarkItemWaterWell>();
        item.waterWell = well;
        item.connectedBehaviourID = well;
    }

    private static void SinkingPlatform(Transform landmark)
    {
        SinkingObstacle platform = Placed<SinkingObstacle>(landmark, "JumpPlatform", new Vector3(-16f, 1f, 4f));
        Transform sink = Child(platform.transform, "Platform").transform;
        sink.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
        TriggerBoxEnterAction trigger = Placed<TriggerBoxEnterAction>(platform.transform, "Trigger", new Vector3(0f, 1f, 0f));
        trigger.triggeredLayer = LayerMask.GetMask("LocalPlayer", "RemotePlayer");
        BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 1.5f, 2f);
        platform.Set("sinkTransform", sink).Set("sinkDepth", 1.5f).Set("animationTime", 2f).Set("triggerBoxEnter", trigger).Set("sinkingEmitter", Emitter(platform.transform, "Sinking"));
        platform.gameObject.AddComponent<LandmarkItem>().connectedBehaviourID = platform;
    }

    /// <summary>A piece the player turns with the rotate key, saved with the landmark and sent to the others.</summary>
    private static Challenge_Pipe RotatablePiece(Transform landmark, string name, Vector3 localPosition, Vector3 size, Vector3 axis)
    {
        Challenge_Pipe piece = Placed<Challenge_Pipe>(landmark, name, localPosition);
        Transform model = Child(piece.transform, "Model").transform;
        model.gameObject.AddComponent<BoxCollider>().size = size;
        Vector3 turned = Quaternion.AngleAxis(90f, axis) * size;
        piece.rotationComponent = Usable(piece.gameObject.AddComponent<RotationComponent>(), Vector3.Max(size, new Vector3(Mathf.Abs(turned.x), Mathf.Abs(turned.y), Mathf.Abs(turned.z))) + Vector3.one * 0.1f).Set("rotationStep", 90f).Set("rotationAxis", axis)
            .Set("clientMessage", Messages.Challenge_Pipe_Rotation_Client).Set("hostMessage", Messages.Challenge_Pipe_Rotation_Host);
        piece.rotationComponent.rotationTransform = model;
        piece.GetComponent<BoxCollider>().isTrigger = true;
        LandmarkItem_ChallengePipe item = piece.gameObject.AddComponent<LandmarkItem_ChallengePipe>();
        item.challengePipe = piece;
        item.connectedBehaviourID = piece;
        return piece;
    }

    /// <summary>The bomb goes off by the event of its detonator's press animation.</summary>
    private static void Bomb(Transform landmark)
    {
        VasagatanBomb bomb = Placed<VasagatanBomb>(landmark, "Bomb", new Vector3(16f, 2f, -14f)).Set("explosionDamage", 30).Set("explosionRadius", 4f);
        bomb.eventRef_explosion = "event:/Explosion";
        Keypad detonator = Placed<Keypad>(landmark, "Detonator", new Vector3(20f, 2f, -13f));
        detonator.Set("codeTextMesh", Add<TextMeshPro>(detonator.transform, "Code")).Set("correctString", "1");
        Buttons(detonator.transform, (1, new Vector3(0f, 0.5f, 0f)));
        Animator plunger = detonator.transform.Find("Button1").gameObject.AddComponent<Animator>();
        plunger.AddTransition("Press", 0, ("Press", true));
        plunger.GetComponent<InteractableButton_Networked>().Set("animator", plunger);
        plunger.gameObject.AddComponent<AnimationEventCaller>().Set("anim", plunger).Set("connections", new List<AnimationConnection>
        {
            new AnimationConnection { layerName = "Base Layer", stateName = "Press", timeOfEvent = 0.5f, functionName = nameof(VasagatanBomb.Animation_Explosion), objectReciever = bomb.gameObject }
        });
        detonator.gameObject.AddComponent<LandmarkItem_Keypad>().connectedBehaviourID = detonator;
    }

    private static void LaserChallenge(Transform landmark)
    {
        LaserChallenge_ReflectiveRaycast laser = Placed<LaserChallenge_ReflectiveRaycast>(landmark, "Laser", new Vector3(-6f, 5f, 4f));
        laser.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
        Transform mirror = RotatablePiece(landmark, "Mirror", new Vector3(-6f, 3f, 6f), new Vector3(1f, 0.1f, 3f), Vector3.right).transform.Find("Model");
        mirror.gameObject.layer = LayerMask.NameToLayer("LaserMirror");
        mirror.localRotation = Quaternion.Euler(90f, 0f, 0f);
        QuestInteractable target = QuestObject(landmark, "LaserTarget", new Vector3(-6f, 5f, 8f));
        target.tag = laser.laserTargetTag;
        target.gameObject.layer = LayerMask.NameToLayer("LaserTarget");
        target.GetComponent<BoxCollider>().size = Vector3.one;
        SO_Data_ReflectiveRaycast data = Resources.Load<SO_Data_ReflectiveRaycast>("ReflectiveRaycast/LaserChallenge");
        data.layer_Hit = LayerMask.GetMask("LaserMirror", "LaserTarget");
        data.layer_Bounce = LayerMask.GetMask("LaserMirror");
        data.layer_Interact = LayerMask.GetMask("LaserTarget");
        laser.Set("lineRenderer", laser.gameObject.AddComponent<LineRenderer>()).Set("raycastData", data).Set("startTransform", laser.transform).Set("doCastTimer", new TimerEventer(0.1f))
            .Set("hitVFX", Child(laser.transform, "Hit").transform).Set("startVFX", Child(laser.transform, "Start").transform).Set("bounceVFXPrefab", Engine.CreatePrefab("LaserBounce").transform);
    }

    private static void ClawMachine(Transform landmark)
    {
        ClawChallenge machine = Placed<ClawChallenge>(landmark, "ClawMachine", new Vector3(-2f, 1f, -14f));
        Buttons(machine.transform, (0, new Vector3(-0.5f, 1f, 1f)), (1, new Vector3(-0.25f, 1f, 1f)), (2, new Vector3(0f, 1f, 1f)), (3, new Vector3(0.25f, 1f, 1f)), (4, new Vector3(0.5f, 1f, 1f)));
        PickupItem_Networked prize = Pickup(Child(machine.transform, "Prize"), ObjectSpawnType.GameObject);
        prize.transform.localPosition = new Vector3(0.5f, 0.5f, 0.25f);
        prize.gameObject.AddComponent<LandmarkItem_PickupItem>().connectedBehaviourID = prize;
        machine.Set("claw", Spot(machine.transform, "Claw", new Vector3(0f, 2f, 0f))).Set("prizes", new[] { prize.GetComponent<PickupItem>() })
            .Set("prizeOutput", Spot(machine.transform, "Output", new Vector3(1f, 0.5f, 1f)));
        machine.gameObject.AddComponent<LandmarkItem_ClawChallenge>().connectedBehaviourID = machine;
    }
}
