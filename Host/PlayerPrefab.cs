using System.Linq;
using EZCameraShake;
using FMODUnity;
using UltimateWater;
using UnityEngine;

public static partial class Scenes
{
    private static Network_Player playerPrefab;

    /// <summary>The player prefab that Dravelin_Network spawns for each user.</summary>
    public static Network_Player PlayerPrefab()
    {
        if (playerPrefab != null)
        {
            return playerPrefab;
        }
        GameObject root = Engine.CreatePrefab("Player");
        root.tag = "Player";
        root.layer = LayerMask.NameToLayer("RemotePlayer");
        Transform pivot = Child(root.transform, "PlayerPivot").transform;
        Camera camera = PlayerCamera(pivot);
        PlayerAnimatorPart(pivot);
        PersonController controller = PlayerController(root);
        Network_Player player = root.AddComponent<Network_Player>();
        player.playerPivot = pivot;
        player.modelPrefabs = new[] { PlayerModelPrefab() };
        player.localObjects = new GameObject[0];
        player.cameraBobAnimator = camera.transform.parent.GetComponent<Animator>();
        player.flightCamera = camera.GetComponent<FlightCamera>();
        PlayerNameTag(player);
        PlayerBodyParents(player);
        PlayerItems(root);
        PlayerStatsPart(root, controller);
        PlayerScripts(player, camera);
        PlayerInteractions(player);
        PlayerPrefabItems(player);
        PlayerPrefabRaft(player);
        PlayerPrefabUI(player);
        PlayerPrefabCreatures(player);
        playerPrefab = player;
        return player;
    }

    // The parts of the player that each part of the game adds, in its own file.
    static partial void PlayerPrefabItems(Network_Player player);

    static partial void PlayerPrefabRaft(Network_Player player);

    static partial void PlayerPrefabUI(Network_Player player);

    static partial void PlayerPrefabCreatures(Network_Player player);

    private static T Add<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    private static Camera PlayerCamera(Transform pivot)
    {
        GameObject bob = Child(pivot, "CameraBob");
        bob.AddComponent<Animator>();
        GameObject go = Child(bob.transform, "Main Camera");
        go.tag = "MainCamera";
        Camera camera = go.AddComponent<Camera>();
        go.AddComponent<WaterCamera>();
        go.AddComponent<CameraShaker>();
        MouseLook mouseLook = go.AddComponent<MouseLook>();
        mouseLook.axes = MouseLook.RotationAxes.MouseY;
        FlightCamera flight = go.AddComponent<FlightCamera>();
        flight.Set("mouseLookScript", mouseLook);
        flight.enabled = false;
        Add<Camera>(go.transform, "HandCamera");
        return camera;
    }

    private static PlayerAnimator PlayerAnimatorPart(Transform pivot)
    {
        PlayerAnimator animator = Add<PlayerAnimator>(pivot, "Animator");
        animator.anim = animator.gameObject.AddComponent<Animator>();
        return animator;
    }

    private static PersonController PlayerController(GameObject root)
    {
        CharacterController body = root.AddComponent<CharacterController>();
        body.height = 1.8f;
        body.radius = 0.4f;
        root.AddComponent<WaterFloatOxygenBounds>().setToSurface = false;
        PersonController controller = root.AddComponent<PersonController>();
        controller.enabled = false;
        controller.controllerType = ControllerType.Ground;
        controller.maxExternalGroundedVelocity = controller.maxExternalWaterVelocity = 15f;
        controller.terrainRaycaster = Add<Terrain_GroundRaycaster>(root.transform, "GroundRaycaster");
        foreach (string emitter in new[] { "eventEmitter_footstep", "eventEmitter_swim", "eventEmitter_fall3D", "eventEmitter_fall2D" })
        {
            controller.Set(emitter, Add<StudioEventEmitter>(root.transform, emitter));
        }
        return controller;
    }

    private static CharacterModelModifications PlayerModelPrefab()
    {
        CharacterModelModifications model = Engine.CreatePrefab("PlayerModel").AddComponent<CharacterModelModifications>();
        Transform t = model.transform;
        model.cameraHolder = Child(t, "CameraHolder").transform;
        model.cameraHolder.localPosition = new Vector3(0f, 0.7f, 0f);
        model.headBone = Child(t, "Head").transform;
        model.chestBone = Child(t, "Chest").transform;
        model.lLegBone = Child(t, "LeftLeg").transform;
        model.rLegBone = Child(t, "RightLeg").transform;
        model.leftHandItemHolder = Child(t, "LeftHand").transform;
        model.rightHandItemHolder = Child(t, "RightHand").transform;
        model.entityColliders = new Collider[0];
        model.thirdPersonSettings = model.gameObject.AddComponent<ThirdPerson>();
        return model;
    }

    private static void PlayerNameTag(Network_Player player)
    {
        GameObject tag = Child(player.transform, "NameTag");
        player.Set("nameBillboard", tag.AddComponent<BillboardObject>());
        player.playerNameTextMesh = Add<TextMesh>(tag.transform, "Name");
    }

    private static void PlayerBodyParents(Network_Player player)
    {
        Transform Parent(string name)
        {
            GameObject go = Child(player.transform, name);
            go.SetActive(false);
            return go.transform;
        }
        player.leftHandParent = Parent("LeftHandParent");
        player.rightHandParent = Parent("RightHandParent");
        foreach (string field in new[] { "hatParent", "chestParent", "lLegParent", "rLegParent" })
        {
            player.Set(field, Parent(field));
        }
    }

    private static void PlayerItems(GameObject root)
    {
        PlayerItemManager items = Add<PlayerItemManager>(root.transform, "ItemManager");
        items.useItemController = items.gameObject.AddComponent<UseItemController>();
        items.useItemController.Set("itemConnections", new ItemModelConnection[0]);
        Add<BlockCreator>(root.transform, "BlockCreator");
        Add<PlayerNetworkManager>(root.transform, "PlayerNetworkManager");
    }

    private static void PlayerStatsPart(GameObject root, PersonController controller)
    {
        Transform parent = Child(root.transform, "Stats").transform;
        T Stat<T>(string name) where T : Stat => Add<T>(parent, name);
        Stat_Bonus_Consumable Nourishment(string name)
        {
            Stat_Bonus_Consumable stat = Add<Stat_Bonus_Consumable>(parent, name);
            foreach (string part in new[] { "Normal", "Bonus" })
            {
                Stat_Consumable consumable = Stat<Stat_Consumable>(name + part);
                consumable.autoHandle = false;
                consumable.statTarget = Stat<Stat>(name + part + "Target");
                consumable.Set("rawManipulator", new YieldManipulator()).Set("cookedManipulator", new YieldManipulator());
                if (part == "Bonus")
                {
                    consumable.Set("startValue", 0f);
                    consumable.statTarget.Set("startValue", 0f);
                }
                stat.Set(part, consumable);
            }
            return stat;
        }
        PlayerStats stats = root.AddComponent<PlayerStats>();
        stats.entityType = EntityType.Player;
        stats.stat_health = Stat<Stat_Health>("Health");
        stats.stat_health.statTarget = Stat<Stat>("HealthTarget");
        stats.stat_hunger = Nourishment("Hunger");
        stats.stat_thirst = Nourishment("Thirst");
        stats.stat_oxygen = Stat<Stat_Oxygen>("Oxygen");
        stats.stat_oxygen.Set("personController", controller);
        stats.stat_BonusHealth = Stat<Stat>("BonusHealth");
        stats.stat_BonusHealth.Set("startValue", 0f);
    }

    private static void PlayerInteractions(Network_Player player)
    {
        Transform carry = Child(player.transform, "CarryPoint").transform;
        carry.localPosition = new Vector3(0f, 0.5f, 0.5f);
        player.gameObject.AddComponent<RessurectComponent>().Set("playerNetwork", player).Set("firstPersonCarryTransform", carry).Set("thirdPersonCarryTransform", carry);
        player.gameObject.AddComponent<BedComponent>();
        player.gameObject.AddComponent<CarryingComponent>();
        player.gameObject.AddComponent<PlayerEquipment>().Set("playerNetwork", player);
    }

    private static void PlayerScripts(Network_Player network, Camera camera)
    {
        GameObject root = network.gameObject;
        Player player = root.AddComponent<Player>();
        player.mouseLookXScript = root.AddComponent<MouseLook>();
        player.mouseLookXScript.axes = MouseLook.RotationAxes.MouseX;
        player.mouseLookYScript = camera.GetComponent<MouseLook>();
        root.AddComponent<Pickup>();
        root.AddComponent<PlayerFOVManager>();
        root.AddComponent<MovementDeltaTracker>().trackedTransform = root.transform;
        root.AddComponent<Unstuck_Tracker_Player>();
        network.localBehaviours = camera.GetComponents<Behaviour>().Append(camera.transform.Find("HandCamera").GetComponent<Camera>()).Append(player.mouseLookXScript).ToArray();
    }
}
