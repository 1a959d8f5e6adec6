using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    private static Network_Player LoadPlayer(GameMode mode = GameMode.Normal)
    {
        Game.Load(Scenes.MainScene, mode: mode);
        Game.Seconds(1f);
        return ComponentManager<Dravelin_Network>.Value.GetLocalPlayer();
    }

    [Fact]
    public void StatsDrainRefillAndTheStarvingPlayerDiesAndRespawns()
    {
        Network_Player player = LoadPlayer();
        PlayerStats stats = player.Stats;
        Game.Seconds(2f);
        Assert.True(stats.stat_hunger.Normal.Value < 100f && stats.stat_thirst.Normal.Value < 100f);
        Assert.Equal(100f, stats.stat_oxygen.Value);

        player.transform.SetParent(null);
        player.transform.position = new Vector3(0f, -5f, 0f);
        Game.Seconds(2f);
        Assert.InRange(stats.stat_oxygen.Value, 90f, 99f);

        stats.stat_health.Value = 50f;
        stats.stat_hunger.Normal.Value = 0f;
        Game.Seconds(2f);
        Assert.True(stats.stat_health.Value < 50f);

        player.Inventory.AddItem("Raw_Potato", 1);
        player.Inventory.AddItem("Cup_Water", 3);
        stats.stat_thirst.Normal.Value = 10f;
        Game.Press(KeyCode.Alpha2);
        Game.Press(KeyCode.Mouse0);
        Game.Press(KeyCode.Alpha3);
        Game.Press(KeyCode.Mouse0);
        Assert.Equal(new[] { 0, 2, 1 }, new[] { "Raw_Potato", "Cup_Water", "Cup_Empty" }.Select(player.Inventory.GetItemCount));
        Game.Seconds(25f);
        Assert.True(stats.stat_hunger.Normal.Value > 5f && stats.stat_thirst.Normal.Value > 25f);

        stats.stat_oxygen.Value = 0f;
        Game.Seconds(14f);
        Assert.True(player.PlayerScript.IsDead);
        Transform bed = GameObject.FindWithTag("RespawnPointBed").transform;
        bool atBed = false;
        for (int frame = 0; frame < 600 && player.PlayerScript.IsDead; frame++)
        {
            Game.Frames(1);
            atBed |= player.transform.parent == bed.parent && Vector3.Distance(bed.position + Vector3.up, player.transform.position) < 0.1f;
        }
        Assert.True(atBed);
        Assert.False(player.PlayerScript.IsDead);
        Assert.Equal(100f, stats.stat_health.Value);
        Game.Seconds(3f);
        Assert.True(player.transform.parent == bed.parent && player.PersonController.controllerType == ControllerType.Ground);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheThornsPoisonAPlayerWhoWalksIntoThem()
    {
        Network_Player player = LoadPlayer(GameMode.Peaceful);
        Landmark landmark = WorldManager.AllLandmarks.Single();
        Game.SailToTheLandmarkOrNearestChunkPoint(ComponentManager<Raft>.Value.transform);
        for (int frame = 0; frame < 200 && !landmark.isSpawned; frame++)
        {
            Game.Frames(1);
        }
        PlayerStats stats = player.Stats;
        player.transform.SetParent(null);
        player.transform.position = landmark.transform.TransformPoint(new Vector3(-10f, 1.9f, -5f));
        Game.AimAt(landmark.transform.Find("Thorns"));
        Input.SetKey(KeyCode.W, true);
        for (int frame = 0; frame < 150 && stats.stat_health.Value > 95f; frame++)
        {
            Game.Frames(1);
        }
        Input.SetKey(KeyCode.W, false);
        Game.Press(KeyCode.S, 0.8f);
        float left = stats.stat_health.Value;
        Game.Seconds(4.1f);
        Assert.InRange(stats.stat_health.Value, left - 21f, left - 15f);
        Assert.True(ComponentManager<ScreenEffectManager>.Value.screenImage_Poison.image.enabled);

        // Walked into again once left empty, the thorns hurt on entering and tick at once.
        float outside = stats.stat_health.Value;
        Input.SetKey(KeyCode.W, true);
        for (int frame = 0; frame < 150 && stats.stat_health.Value > outside - 5f; frame++)
        {
            Game.Frames(1);
        }
        Input.SetKey(KeyCode.W, false);
        Assert.InRange(stats.stat_health.Value, outside - 21f, outside - 19f);
        Assert.Empty(Game.Errors);
    }

    private static void Pointer<T>(Slot slot, ExecuteEvents.EventFunction<T> handler, PointerEventData.InputButton button = PointerEventData.InputButton.Left) where T : IEventSystemHandler
    {
        ExecuteEvents.Execute(slot.gameObject, new PointerEventData(EventSystem.current) { button = button }, handler);
    }

    private static void Drag(Slot from, Slot to, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        Pointer(from, ExecuteEvents.pointerDownHandler, button);
        Pointer(to, ExecuteEvents.pointerEnterHandler);
        Pointer(from, ExecuteEvents.pointerUpHandler, button);
    }

    [Fact]
    public void TheInventoryStacksMovesSelectsAndDrops()
    {
        Network_Player player = LoadPlayer();
        PlayerInventory inventory = player.Inventory;
        Assert.Equal(1, inventory.GetItemCount("Hook_Plastic"));
        Assert.Equal(0, inventory.GetItemCount("Hammer"));
        Assert.Equal("Hook_Plastic", inventory.GetSelectedHotbarItem().UniqueName);
        Game.Press(KeyCode.Tab);
        Assert.Equal(MenuType.Inventory, CanvasHelper.ActiveMenu);
        Assert.True(inventory.gameObject.activeInHierarchy);
        Assert.True(Cursor.visible);

        inventory.AddItem("Plank", 25);
        Assert.Equal(new[] { 20, 5 }, new[] { 1, 2 }.Select(i => inventory.GetSlot(i).itemInstance.Amount));
        Drag(inventory.GetSlot(2), inventory.GetSlot(5));
        Assert.True(inventory.GetSlot(2).IsEmpty);
        Assert.Equal(5, inventory.GetSlot(5).itemInstance.Amount);
        Drag(inventory.GetSlot(1), inventory.GetSlot(6), PointerEventData.InputButton.Right);
        Assert.Equal(new[] { 10, 10 }, new[] { 1, 6 }.Select(i => inventory.GetSlot(i).itemInstance.Amount));
        Drag(inventory.GetSlot(5), inventory.GetSlot(6));
        Assert.Equal(15, inventory.GetSlot(6).itemInstance.Amount);

        Input.SetKey(KeyCode.LeftShift, true);
        Pointer(inventory.GetSlot(6), ExecuteEvents.pointerDownHandler);
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.True(inventory.GetSlot(6).IsEmpty);
        Assert.Equal(SlotType.Normal, inventory.allSlots.First(slot => !slot.IsEmpty && slot.itemInstance.Amount == 15).slotType);
        Game.Press(KeyCode.Tab);
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.False(inventory.gameObject.activeInHierarchy);

        Input.SetKey(KeyCode.Alpha2, true);
        Game.Frames(1);
        Input.SetKey(KeyCode.Alpha2, false);
        Assert.Equal(1, inventory.hotbar.GetSelectedSlotIndex());
        Assert.Equal("Plank", player.PlayerItemManager.useItemController.GetCurrentItemInHand().UniqueName);

        inventory.DropItem(inventory.GetSlot(1));
        Game.Frames(2);
        Assert.Equal(15, inventory.GetItemCount("Plank"));
        Assert.Null(player.PlayerItemManager.useItemController.GetCurrentItemInHand());
        PickupItem dropped = Object.FindObjectsOfType<PickupItem>().Single(pickup => pickup.isDropped);
        Assert.Equal(10, dropped.itemInstance.Amount);
        Game.Use(dropped);
        Game.Frames(1);
        Assert.Equal(25, inventory.GetItemCount("Plank"));
        Assert.True(dropped == null);
        Assert.Empty(Game.Errors);

        inventory = LoadPlayer(GameMode.Creative).Inventory;
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "Hammer", "Axe", "PaintBrush", "Hook_Plastic" }.Select(inventory.GetItemCount));
    }

    [Fact]
    public void HoldingUseOnASalveABuffItemAndAMysteryPackage()
    {
        Network_Player player = LoadPlayer();
        PlayerInventory inventory = player.Inventory;
        foreach (string item in new[] { "HealingSalve", "HealthDrink", "MysteryPackage" })
        {
            inventory.AddItem(item, item == "HealingSalve" ? 2 : 1);
        }
        player.Stats.stat_health.Value = 50f;
        Game.Press(KeyCode.Alpha2);
        Game.Press(KeyCode.Mouse0, 0.5f);
        Game.Seconds(1f);
        Assert.Equal(2, inventory.GetItemCount("HealingSalve"));
        Game.Press(KeyCode.Mouse0, 1.2f);
        Assert.Equal(1, inventory.GetItemCount("HealingSalve"));
        Game.Seconds(5f);
        Assert.InRange(player.Stats.stat_health.Value, 72f, 75f);

        Game.Press(KeyCode.Alpha3);
        Game.Press(KeyCode.Mouse0, 1.2f);
        Assert.Equal(0, inventory.GetItemCount("HealthDrink"));
        Game.Seconds(5f);
        Assert.InRange(player.Stats.stat_health.Value, 94f, 98f);

        Game.Press(KeyCode.Alpha4);
        Game.Press(KeyCode.Mouse0, 1.2f);
        Assert.Equal(0, inventory.GetItemCount("MysteryPackage"));
        Assert.Single(new[] { "Hat", "Helmet" }, item => ItemManager.GetItemByName(item).settings_recipe.Learned);
        Assert.Null(player.PlayerItemManager.useItemController.GetCurrentItemInHand());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void EquippingAHatAHelmetAndAWearingHeadlight()
    {
        Network_Player player = LoadPlayer();
        PlayerInventory inventory = player.Inventory;
        Transform equipment = player.transform.Find("Equipment");
        GameObject[] hair = { player.currentModel.transform.Find("HairNone").gameObject, player.currentModel.transform.Find("HairFull").gameObject };
        foreach (string item in new[] { "Hat", "Helmet", "Headlight" })
        {
            inventory.AddItem(item, 1);
        }
        Slot hatSlot = inventory.GetSlot(1), helmetSlot = inventory.GetSlot(2), headlightSlot = inventory.GetSlot(3);
        Slot_Equip head = inventory.equipSlots[0];

        Drag(hatSlot, head);
        Assert.True(head.itemInstance.UniqueName == "Hat" && hatSlot.IsEmpty);
        Assert.True(equipment.Find("Hat/Model").gameObject.activeSelf);
        Assert.True(hair[0].activeSelf && !hair[1].activeSelf);
        Drag(helmetSlot, inventory.equipSlots[1]);
        Assert.True(inventory.equipSlots[1].IsEmpty);

        Drag(head, hatSlot);
        Assert.True(head.IsEmpty && hatSlot.itemInstance.UniqueName == "Hat");
        Assert.False(equipment.Find("Hat/Model").gameObject.activeSelf);
        Assert.True(hair[1].activeSelf);

        Drag(helmetSlot, head);
        player.Stats.Damage(10f, Vector3.zero, Vector3.up, EntityType.Enemy);
        Assert.Equal(19, head.itemInstance.Uses);
        Drag(head, helmetSlot);
        player.Stats.Damage(10f, Vector3.zero, Vector3.up, EntityType.Enemy);
        Assert.Equal(19, helmetSlot.itemInstance.Uses);

        Drag(headlightSlot, head);
        GameObject light = equipment.GetComponentInChildren<Light>(true).gameObject;
        Assert.True(light.activeInHierarchy);
        Game.Seconds(3.1f);
        Assert.Equal(97, head.itemInstance.Uses);
        Drag(head, headlightSlot);
        Assert.False(light.activeInHierarchy);
        Game.Seconds(2f);
        Assert.Equal(97, headlightSlot.itemInstance.Uses);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void PickingUpAnItemAndHarvestingAChannelledPickup()
    {
        Network_Player player = LoadPlayer();
        Transform deck = GameManager.Singleton.lockedPivot;
        PickupItem plank = Object.Instantiate(Resources.Load<PickupItem>("DroppedItem"), deck);
        plank.transform.localPosition = new Vector3(0f, 0.6f, 1.5f);
        plank.itemInstance = new ItemInstance(ItemManager.GetItemByName("Plank"), 3, 1, "");
        Game.Use(plank);
        Assert.Equal(3, player.Inventory.GetItemCount("Plank"));
        Assert.True(plank == null);

        PickupChanneling plant = Object.Instantiate(Resources.Load<PickupChanneling>("PotatoPlant"), deck);
        plant.transform.localPosition = new Vector3(1.5f, 0.1f, 1.5f);
        Game.Use(plant, KeyCode.E, 0.5f);
        Assert.Equal(0, player.Inventory.GetItemCount("Raw_Potato"));
        Game.Use(plant, KeyCode.E, 1.2f);
        Assert.Equal(2, player.Inventory.GetItemCount("Raw_Potato"));
        Assert.Equal(1, plant.ItemsRemaining);
        Game.Use(plant, KeyCode.E, 1.2f);
        Assert.Equal(3, player.Inventory.GetItemCount("Raw_Potato"));
        Assert.True(plant == null);
        Assert.Empty(Game.Errors);
    }

    private static float Moved(Network_Player player, float seconds, params KeyCode[] keys)
    {
        Vector3 start = player.transform.localPosition;
        System.Array.ForEach(keys, key => Input.SetKey(key, true));
        Game.Seconds(seconds);
        System.Array.ForEach(keys, key => Input.SetKey(key, false));
        Game.Frames(1);
        return Vector3.Distance(start, player.transform.localPosition);
    }

    [Fact]
    public void MovingSprintingCrouchingJumpingSwimmingFallingAndLooking()
    {
        Network_Player player = LoadPlayer();
        PersonController controller = player.PersonController;
        float walked = Moved(player, 0.3f, KeyCode.W);
        float sprinted = Moved(player, 0.3f, KeyCode.S, KeyCode.LeftShift);
        Assert.InRange(walked, 0.8f, 1.2f);
        Assert.InRange(sprinted, 1.8f * walked, 2.2f * walked);
        Assert.Same(GameManager.Singleton.lockedPivot, player.transform.parent);

        Input.SetKey(KeyCode.LeftControl, true);
        Game.Seconds(0.5f);
        Assert.True(controller.crouching && player.playerPivot.localPosition.y < 0f);
        Input.SetKey(KeyCode.LeftControl, false);
        Game.Seconds(0.5f);
        Assert.False(controller.crouching);

        float ground = player.transform.localPosition.y;
        Input.SetKey(KeyCode.Space, true);
        Game.Frames(10);
        Input.SetKey(KeyCode.Space, false);
        Assert.True(player.transform.localPosition.y > ground + 0.5f);
        Game.Seconds(1f);
        Assert.Equal(ground, player.transform.localPosition.y, 0.05f);
        Assert.Equal(100f, player.Stats.stat_health.Value);

        player.transform.localPosition += Vector3.up * 30f;
        Game.Seconds(3f);
        Assert.Equal(ground, player.transform.localPosition.y, 0.05f);
        Assert.Equal(50f, player.Stats.stat_health.Value, 1f);

        Input.SetAxis("Mouse X", 5f);
        Input.SetAxis("Mouse Y", 3f);
        Game.Frames(5);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        Assert.InRange(player.transform.eulerAngles.y, 1f, 90f);
        Assert.InRange(player.Camera.transform.localEulerAngles.x, 270f, 359f);
        ThirdPerson thirdPerson = player.currentModel.thirdPersonSettings;
        thirdPerson.ThirdPersonState = true;
        Input.SetAxis("Mouse X", 5f);
        Game.Frames(5);
        Input.SetAxis("Mouse X", 0f);
        Assert.Same(player.transform, player.Camera.transform.parent);
        Assert.Equal(Player.UseDistanceThirdperson, Player.UseDistance);
        thirdPerson.ThirdPersonState = false;
        Assert.Same(player.currentModel.cameraHolder, player.Camera.transform.parent);

        player.transform.SetParent(null);
        player.transform.position = new Vector3(30f, -3f, 0f);
        Game.Seconds(0.5f);
        Assert.Equal(ControllerType.Water, controller.controllerType);
        Assert.InRange(Moved(player, 1f, KeyCode.W), 1f, 3f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheBinocularsZoomAndTheBeachBallIsThrown()
    {
        Network_Player player = LoadPlayer();
        player.Inventory.AddItem("Binoculars", 1);
        player.Inventory.AddItem("BeachBall", 1);
        Camera camera = player.Camera;
        float fov = camera.fieldOfView;
        Game.Press(KeyCode.Alpha2);
        Input.SetKey(KeyCode.Mouse0, true);
        Game.Seconds(2.5f);
        Assert.Equal(30f, camera.fieldOfView, 0.5f);
        Input.SetAxis("Mouse ScrollWheel", 1f);
        Game.Seconds(1f);
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Assert.InRange(camera.fieldOfView, 10f, 25f);
        Input.SetKey(KeyCode.Mouse0, false);
        Game.Seconds(1.5f);
        Assert.Equal(50f, camera.fieldOfView);
        Assert.False(PlayerItemManager.IsBusy);

        Game.Press(KeyCode.Alpha3);
        Game.Press(KeyCode.Mouse0, 0.5f);
        MonoBehaviour_NetworkTick_Physics ball = Object.FindObjectOfType<MonoBehaviour_NetworkTick_Physics>();
        Vector3 thrownFrom = ball.body.transform.position;
        Game.Seconds(0.3f);
        Assert.True(Vector3.Distance(thrownFrom, ball.body.transform.position) > 0.5f);
        Assert.Same(ball, NetworkUpdateManager.NetworkedBehaviours[ball.BehaviourIndex]);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AThrownStoneAndAnArrowFromTheBowHitAnAnimal()
    {
        Network_Player player = LoadPlayer();
        foreach (string item in new[] { "Stone", "Bow", "Arrow_Stone" })
        {
            player.Inventory.AddItem(item, 2);
        }
        Transform camera = player.Camera.transform;
        AI_NetworkBehaviour swarm = ComponentManager<Network_Host_Entities>.Value.CreateAINetworkBehaviour(AI_NetworkBehaviourType.BugSwarm_Bee, camera.position + camera.forward * 5f);
        Stat_Health health = swarm.networkEntity.stat_health;
        void Shoot(KeyCode slot, float charge)
        {
            Game.Press(slot);
            Input.SetKey(KeyCode.Mouse0, true);
            Game.Seconds(charge);
            swarm.transform.position = camera.position + camera.forward * 5f;
            Input.SetKey(KeyCode.Mouse0, false);
            Game.Seconds(0.5f);
        }
        Shoot(KeyCode.Alpha2, 0.5f);
        Assert.Equal(15f, health.Value);
        Assert.Equal(1, player.Inventory.GetItemCount("Stone"));
        Assert.Null(Object.FindObjectOfType<Throwable_Stone>());

        Shoot(KeyCode.Alpha3, 1f);
        Assert.Equal(5f, health.Value);
        Assert.Equal(1, player.Inventory.GetItemCount("Arrow_Stone"));
        Assert.Equal(49, player.Inventory.GetSelectedHotbarSlot().itemInstance.Uses);
        Assert.True(Object.FindObjectOfType<Arrow>().IsExpended);
        Assert.Empty(Game.Errors);
    }

    /// <summary>Holds the key frame by frame until the condition holds, for at most 200 frames.</summary>
    private static void HoldUntil(KeyCode key, System.Func<bool> condition)
    {
        Input.SetKey(key, true);
        for (int frame = 0; frame < 200 && !condition(); frame++)
        {
            Game.Frames(1);
        }
        Input.SetKey(key, false);
        Game.Frames(1);
    }

    [Fact]
    public void TheSweepNetCatchesABeeSwarmUpClose()
    {
        foreach (bool inside in new[] { false, true })
        {
            Network_Player player = LoadPlayer(GameMode.Peaceful);
            Landmark landmark = WorldManager.AllLandmarks.Single();
            Game.SailToTheLandmarkOrNearestChunkPoint(ComponentManager<Raft>.Value.transform);
            HoldUntil(KeyCode.None, () => landmark.isSpawned);
            LandmarkEntitySpawner spawner = landmark.spawners.Single(s => s.spawnabeEntityTypes[0] == AI_NetworkBehaviourType.BugSwarm_Bee);
            Bounds area = spawner.GetComponent<Collider>().bounds;
            Vector3 inward = landmark.transform.position - spawner.transform.position;
            Vector3 side = Mathf.Abs(inward.x) > Mathf.Abs(inward.z) ? Vector3.right * System.Math.Sign(inward.x) : Vector3.forward * System.Math.Sign(inward.z);
            Transform camera = player.Camera.transform;
            player.transform.SetParent(null);
            player.transform.position = spawner.transform.position + side * 6f + Vector3.up * 0.9f;
            Game.Hold(player, "SweepNet");
            Game.AimAt(spawner);
            HoldUntil(KeyCode.W, () => spawner.spawnedEntityBehaviour != null);
            AI_NetworkBehaviour swarm = spawner.spawnedEntityBehaviour;
            Game.Press(KeyCode.S, 0.5f);
            Game.Use(swarm, KeyCode.Mouse0, 0.6f);
            Assert.False(swarm.networkEntity.IsDead);

            Game.AimAt(swarm);
            HoldUntil(KeyCode.W, () => area.Contains(camera.position + side * (inside ? 0.5f : -0.5f)));
            for (int swing = 0; swing < 10 && !swarm.networkEntity.IsDead; swing++)
            {
                Game.Use(swarm, KeyCode.Mouse0, 0.6f);
            }
            Assert.Equal(inside, area.Contains(camera.position));
            Assert.True(swarm.networkEntity.IsDead);
            Assert.Equal(2, player.Inventory.GetItemCount("Raw_Meat"));
            Assert.Equal(19, player.Inventory.GetSelectedHotbarSlot().itemInstance.Uses);
            Assert.Empty(Game.Errors);
        }
    }

    [Fact]
    public void SleepingInABedAndRespawningAtIt()
    {
        Network_Player player = LoadPlayer();
        Game.GiveMaterials(player, "Bed");
        Bed bed = (Bed)Game.Build(player, "Bed", new Vector3(1.5f, 0.1f, 0f));
        Game.Use(bed);
        Game.Frames(10);
        Assert.True(player.BedComponent.Sleeping && bed.Busy);
        Assert.Same(bed.transform.Find("SleepPoint"), player.transform.parent);
        Game.Press(KeyCode.Space);
        Assert.False(player.BedComponent.Sleeping || bed.Busy);
        Assert.True(Vector3.Distance(bed.transform.Find("ExitPoint").position, player.transform.position) < 0.5f);
        Assert.True(player.PersonController.enabled, "enabled");
        Assert.False(PlayerItemManager.IsBusy, "busy");

        player.transform.position += new Vector3(0f, 0f, 1.5f);
        player.PlayerScript.Kill();
        bool atBed = false;
        for (int frame = 0; frame < 700 && player.PlayerScript.IsDead; frame++)
        {
            Game.Frames(1);
            atBed |= Vector3.Distance(bed.transform.position + Vector3.up, player.transform.position) < 0.1f;
        }
        Assert.True(atBed);
        Assert.False(player.PlayerScript.IsDead);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RidingAZiplineFromEndToEndAndDetaching()
    {
        Network_Player player = LoadPlayer();
        MeshPathBase Build(Vector3 localPoint)
        {
            Game.GiveMaterials(player, "ZiplineBase");
            return Game.Build(player, "ZiplineBase", localPoint).GetComponent<MeshPathBase>();
        }
        MeshPathBase high = Build(new Vector3(1.5f, 0.1f, 0f));
        MeshPathBase low = Build(new Vector3(0f, 0.1f, 1.5f));
        Game.Use(high);
        Game.Use(low);
        MeshPath_Zipline path = (MeshPath_Zipline)MeshPath.GetConnection(high, low).path;
        player.Inventory.AddItem("ZiplineTool", 1);
        Drag(player.Inventory.allSlots.Find(s => s.HasValidItemInstance() && s.itemInstance.UniqueName == "ZiplineTool"), player.Inventory.equipSlots[0]);
        player.transform.position = high.transform.position + Vector3.up * 1.4f;
        int ziplined = AchievementHandler.Stat_player_zipline_distance;
        Game.Use(path);
        Assert.True(player.ZiplinePlayer.IsAttachedToZipline);
        Game.Seconds(6f);
        Assert.True(Vector3.Distance(low.connectPoint.position, player.transform.position) < 1.5f, player.transform.position.ToString());
        Game.Press(KeyCode.Space);
        Assert.False(player.ZiplinePlayer.IsAttachedToZipline);
        Assert.True(player.PersonController.enabled);
        Assert.Equal(9, player.Inventory.equipSlots[0].itemInstance.Uses);
        Assert.True(AchievementHandler.Stat_player_zipline_distance - ziplined >= (int)Vector3.Distance(high.connectPoint.position, low.connectPoint.position));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void EachHealthDrinkUsedAddsBonusHealth()
    {
        Network_Player player = LoadPlayer();
        player.Inventory.AddItem("HealthDrink", 1);
        Game.Hold(player, "HealthDrink");
        Assert.Equal(0f, player.Stats.stat_BonusHealth.Value);
        Game.Press(KeyCode.Mouse0, 0.5f);
        Assert.Equal(0f, player.Stats.stat_BonusHealth.Value);
        Game.Press(KeyCode.Mouse0, 2.2f);
        Assert.Equal(0, player.Inventory.GetItemCount("HealthDrink"));
        Assert.Equal(40f, player.Stats.stat_BonusHealth.Value);
        Assert.Empty(Game.Errors);
    }
}
