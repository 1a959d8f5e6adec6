using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainScenePlayer(Canvas canvas, CanvasHelper helper)
    {
        ScreenEffectManager effects = Add<ScreenEffectManager>(canvas.transform, "ScreenEffects");
        effects.screenEffect_Poison = new ScreenEffectManager.ScreenEffect();
        effects.screenImage_Poison = new ScreenEffectManager.ScreenImage { image = Add<Image>(effects.transform, "Poison") };
        Object.FindObjectOfType<Network_Host>().Set("droppedItemPrefab", PickupPrefab("DroppedItem"));
        helper.binocularImage = Child(canvas.transform, "BinocularImage");
        helper.binocularImage.SetActive(false);
        helper.genericBlackFade = Add<FadePanel>(canvas.transform, "BlackFade");
        helper.genericBlackFade.Set("image", helper.genericBlackFade.gameObject.AddComponent<Image>());
        new GameObject("BedManager").AddComponent<BedManager>();
        BedPrefab();
        ZiplineBasePrefab();
        PickupItem harvest = PickupPrefab("PotatoPlant", typeof(PickupItem_Networked_Channeling));
        harvest.tag = "NotPickupable";
        harvest.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        harvest.yieldHandler = harvest.gameObject.AddComponent<YieldHandler>()
            .Set("yieldAsset", new[] { new Cost { item = Item("Raw_Potato") }, new Cost { item = Item("Raw_Potato"), amount = 2 } });
        harvest.GetComponent<PickupChanneling>().Set("collectLastYieldFromPickupScript", true).pickupItem = harvest;
    }

    static partial void PlayerPrefabItems(Network_Player player)
    {
        PlayerStats stats = player.GetComponent<PlayerStats>();
        stats.buffManager = player.gameObject.AddComponent<PlayerBuffManager>().Set("entity", stats);
        stats.stat_health.Set("regenPerSecond", 0.5f);

        SO_Buff_DOT heal = (SO_Buff_DOT)BuffManager.GetBuffFromIndex(1);
        ItemInHand<Item_HealingSalve>(player, "HealingSalve").Set("healingItemToConsume", Item("HealingSalve")).healEffect = heal;
        ItemInHand<Item_ApplyBuff>(player, "HealthDrink").Set("itemToConsume", Item("HealthDrink")).buffEffect = heal;
        ItemInHand<Item_MysteryPackage>(player, "MysteryPackage").Set("itemMysteryPackage", Item("MysteryPackage"))
            .Set("so_loot", Resources.Load<SO_MysteryPackageLoot>("MysteryPackageLoot/MysteryPackageLoot"));
        Binoculars binoculars = ItemInHand<Binoculars>(player, "Binoculars");
        binoculars.Set("binocularModel", binoculars.gameObject.AddComponent<MeshRenderer>()).Set("minFOV", 10f).Set("zoomAmount", 100f).Set("zoomSpeed", 5f);
        ItemInHand<BeachBallThrower>(player, "BeachBall").Set("chargeMeter", new ChargeMeter())
            .Set("throwForceMultiplier", new Vector3(0f, 200f, 500f)).Set("beachBallPrefab", BeachBallPrefab());
        Transform throwPoint = Child(player.GetComponentInChildren<Camera>(true).transform, "ThrowPoint").transform;
        throwPoint.localPosition = Vector3.forward;
        ItemInHand<ThrowableComponent>(player, "Stone").Set("throwPoint", throwPoint).Set("throwablePrefab", ThrowablePrefab<Throwable_Stone>("Throwable_Stone", 5f)
            .Set("particlesBreak", Engine.CreatePrefab("StoneBreak").AddComponent<ParticleSystem>()));
        SweepNet net = ItemInHand<SweepNet>(player, "SweepNet");
        net.useRange = 3f;
        net.captureLayer = ~LayerMask.GetMask("LocalPlayer", "Ignore Raycast");
        net.captureTag = "BeeSwarm";
        Animator animator = player.GetComponentInChildren<PlayerAnimator>(true).anim;
        animator.AddTransition("Sweep", 0, ("AnimationIndex", 3), ("ItemHit", true));
        animator.gameObject.AddComponent<AnimationEventCaller>().Set("anim", animator).Set("connections", new List<AnimationConnection>
        {
            new AnimationConnection { layerName = "Base Layer", stateName = "Sweep", timeOfEvent = 0.5f, functionName = "AnimationEvent", functionParameter = "AnimationSweep", objectReciever = animator.gameObject }
        });
        // The health drink's use adds bonus health: its channel's end plays Drink until the animator's next change (Idle, listed first,
        // then takes over), and the drink's own event caller, which runs right after its use, sends OnUse while the drink is still in hand.
        GameObject drink = player.rightHandParent.Find("HealthDrink").gameObject;
        drink.AddComponent<AddBonusHealthComponent>().Set("amount", 20f);
        animator.AddTransition("Idle", animator.GetLayerIndex("Drink"), ("ItemHitTrigger", false));
        animator.AddTransition("Drink", animator.GetLayerIndex("Drink"), ("ItemHitTrigger", true));
        drink.AddComponent<AnimationEventCaller>().Set("anim", animator)
            .Set("connections", new List<AnimationConnection> { new AnimationConnection { layerName = "Drink", stateName = "Drink", functionName = "OnUse", objectReciever = drink } });
        ThrowableComponent_Bow bow = ItemInHand<ThrowableComponent_Bow>(player, "Bow");
        bow.Set("throwPoint", throwPoint).Set("ammoItem", Item("Arrow_Stone")).Set("throwablePrefab", ThrowablePrefab<Arrow>("Throwable_Arrow", 10f))
            .Set("bowAnimator", bow.gameObject.AddComponent<Animator>()).Set("emitter_drawBow", bow.gameObject.AddComponent<FMODUnity.StudioEventEmitter>())
            .Set("emitter_fireBow", bow.gameObject.AddComponent<FMODUnity.StudioEventEmitter>());

        CharacterModelModifications model = player.modelPrefabs[0];
        model.Set("hairStyleModels", new[] { Child(model.transform, "HairNone"), Child(model.transform, "HairFull") })
            .Set("armMeshes", new Renderer[] { Add<MeshRenderer>(model.transform, "Arms") })
            .Set("fullBodyMeshes", new Renderer[] { Add<MeshRenderer>(model.transform, "Body") });
        model.thirdPersonSettings.rotationInterval = new Interval_Float(60f, -60f);
        model.thirdPersonSettings.zoomInterval = new Interval_Float(2f, 0.5f);
        Transform equipment = Child(player.transform, "Equipment").transform;
        T Equip<T>(string item) where T : Equipment_Model
        {
            Transform go = Child(equipment, item).transform;
            T piece = go.gameObject.AddComponent<T>().Set("localModel", Child(go, "Model").transform);
            piece.equipableItem = Item(item);
            return piece;
        }
        Equip<Equipment_Hat>("Hat").Set("hairStyle", HairStyle.None);
        Equip<Equipment_Helmet>("Helmet").Set("hairStyle", HairStyle.None);
        Equipment_HeadLight headlight = Equip<Equipment_HeadLight>("Headlight");
        Transform light = Child(headlight.transform, "Light").transform;
        light.gameObject.AddComponent<Light>();
        light.gameObject.SetActive(false);
        Transform remote = Child(headlight.transform, "RemoteModel").transform;
        headlight.Set("remoteModel", remote).Set("lightSource", light).Set("lightParentLocal", headlight.transform.Find("Model")).Set("lightParentRemote", remote);

        Transform zipline = Child(player.transform, "Zipline").transform;
        AttachPlayer attach = zipline.gameObject.AddComponent<AttachPlayer>();
        attach.autoUpdatePositionToParents = false;
        GameObject tool = Child(zipline, "ZiplineTool");
        zipline.gameObject.AddComponent<ZiplinePlayer>().Set("attachPlayerScript", attach).Set("ziplineTool", tool).Set("ziplineToolPivot", tool.transform)
            .Set("ziplineSpeedAcceleration", new Interval_Float(8f, 2f)).Set("ziplineSlackInterval", new Interval_Float(1f, -1f))
            .Set("eventEmitter_Zipline", new StudioEventEmitterSustain { eventEmitter = zipline.gameObject.AddComponent<FMODUnity.StudioEventEmitter>() })
            .buildZiplineRenderer = zipline.gameObject.AddComponent<LineRenderer>();
        zipline.gameObject.AddComponent<ZiplineAchievementTracker>().player = player;
        MouseLook cameraLook = player.GetComponentInChildren<Camera>(true).transform.parent.gameObject.AddComponent<MouseLook>();
        cameraLook.axes = MouseLook.RotationAxes.MouseY;
        cameraLook.enabled = false;
        player.GetComponent<Player>().mouseLookYCameraScript = cameraLook;
    }

    private static Block ziplineBasePrefab;

    /// <summary>The zipline base, a block that BlockCreator builds; its rope starts above the post.</summary>
    private static Block ZiplineBasePrefab()
    {
        if (ziplineBasePrefab != null)
        {
            return ziplineBasePrefab;
        }
        GameObject path = Engine.CreatePrefab("ZiplinePath");
        path.AddComponent<BoxCollider>();
        path.AddComponent<RaycastInteractable>();
        ziplineBasePrefab = BlockPrefab<Block>("ZiplineBase", new Vector3(0.3f, 1f, 0.3f));
        MeshPathBase meshPathBase = ziplineBasePrefab.gameObject.AddComponent<MeshPathBase>();
        ziplineBasePrefab.gameObject.AddComponent<RaycastInteractable>();
        meshPathBase.connectPoint = Child(ziplineBasePrefab.transform, "ConnectPoint").transform;
        meshPathBase.connectPoint.localPosition = Vector3.up;
        meshPathBase.pathPrefab = path.AddComponent<MeshPath_Zipline>();
        return ziplineBasePrefab;
    }

    private static Bed bedPrefab;

    /// <summary>The bed, a block that BlockCreator builds too.</summary>
    private static Bed BedPrefab()
    {
        if (bedPrefab != null)
        {
            return bedPrefab;
        }
        GameObject go = Engine.CreatePrefab("Bed");
        go.tag = "Bed";
        go.layer = LayerMask.NameToLayer("Block");
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 2f);
        go.AddComponent<RaycastInteractable>();
        AttachPlayer attach = go.AddComponent<AttachPlayer>();
        attach.firstPersonParent = attach.thirdPersonParent = Child(go.transform, "SleepPoint").transform;
        attach.stopCarryPlayerTransform = Child(go.transform, "ExitPoint").transform;
        attach.stopCarryPlayerTransform.localPosition = Vector3.up;
        bedPrefab = go.AddComponent<Bed>().Set("attachPlayer", attach);
        bedPrefab.buildableItem = Item("Bed");
        return bedPrefab;
    }

    private static MonoBehaviour_NetworkTick_Physics BeachBallPrefab()
    {
        GameObject go = Engine.CreatePrefab("BeachBallModel");
        Rigidbody body = Child(go.transform, "Body").AddComponent<Rigidbody>();
        body.gameObject.AddComponent<SphereCollider>();
        Transform renderer = Child(go.transform, "Renderer").transform;
        MonoBehaviour_NetworkTick_Physics ball = go.AddComponent<MonoBehaviour_NetworkTick_Physics>();
        ball.body = body;
        ball.renderer = renderer;
        return ball;
    }

    private static T ThrowablePrefab<T>(string name, float damage) where T : Throwable_Object
    {
        GameObject go = Engine.CreatePrefab(name);
        return go.AddComponent<T>().Set("body", go.AddComponent<Rigidbody>()).Set("physicsCollider", go.AddComponent<SphereCollider>().Set("radius", 0.2f)).Set("damage", damage);
    }

    private static Item_Base Item(string name) => ItemManager.GetItemByName(name);

    /// <summary>A usable item's object in the player's right hand, shown while that item is selected on the hotbar.</summary>
    public static T ItemInHand<T>(Network_Player player, string item) where T : Component
    {
        GameObject model = Child(player.rightHandParent, item);
        model.SetActive(false);
        UseItemController controller = player.GetComponentInChildren<UseItemController>(true);
        FieldInfo field = typeof(UseItemController).GetField("itemConnections", BindingFlags.Instance | BindingFlags.NonPublic);
        ItemModelConnection[] connections = (ItemModelConnection[])field.GetValue(controller) ?? new ItemModelConnection[0];
        field.SetValue(controller, connections.Append(new ItemModelConnection { item = Item(item), model = model }).ToArray());
        return model.AddComponent<T>();
    }

    /// <summary>A pickup prefab holding an item: a networked PickupItem that the player's ray finds.</summary>
    public static PickupItem PickupPrefab(string name, System.Type networkType = null)
    {
        GameObject go = Engine.CreatePrefab(name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<RaycastInteractable>();
        PickupItem pickup = go.AddComponent<PickupItem>();
        pickup.networkID = (PickupItem_Networked)go.AddComponent(networkType ?? typeof(PickupItem_Networked));
        return pickup;
    }
}
