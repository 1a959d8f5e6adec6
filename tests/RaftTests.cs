using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RaftTests
{
    private static Network_Player Player => ComponentManager<Dravelin_Network>.Value.GetLocalPlayer();

    private static RaftBounds Bounds => ComponentManager<RaftBounds>.Value;

    private static Raft Raft => ComponentManager<Raft>.Value;

    /// <summary>A new normal game, a second after its start.</summary>
    private static void Load()
    {
        Game.Load(Scenes.MainScene);
        Game.Seconds(1f);
    }

    /// <summary>Builds the block, with its materials given, on the surface right below the local position (a block lands on the
    /// grid spot above that surface, a placeable where it is aimed).</summary>
    private static T Place<T>(string item, Vector3 localPosition) where T : Component
    {
        Game.GiveMaterials(Player, item);
        Transform pivot = GameManager.Singleton.lockedPivot;
        Assert.True(Physics.Raycast(pivot.TransformPoint(localPosition), Vector3.down, out RaycastHit hit, 10f, LayerMasks.MASK_Block));
        T placed = Game.Build(Player, item, pivot.InverseTransformPoint(hit.point)).GetComponentInChildren<T>();
        Input.SetAxis("Mouse Y", 100f);
        Game.Frames(1);
        Input.SetAxis("Mouse Y", 0f);
        Game.Frames(1);
        return placed;
    }

    /// <summary>Removes the block with the axe: aims at it and clicks the right mouse button.</summary>
    private static void Remove(Block block)
    {
        Hold("Axe");
        Game.Use(block, KeyCode.Mouse1);
        Game.Frames(1);
    }

    /// <summary>Places the block on the spot in front of the player and looks at its part of the given name.</summary>
    private static T PlaceInView<T>(string item, string part) where T : Component
    {
        Transform camera = Network_Player.LocalPlayerCameraTransform;
        T placed = Place<T>(item, GameManager.Singleton.lockedPivot.InverseTransformPoint(camera.position + camera.forward.XZOnly().normalized * 1.5f));
        Game.AimAt(placed.transform.Find(part));
        return placed;
    }

    /// <summary>Puts just these items into the last hotbar slot (none: selects an empty slot) and selects it with its key.</summary>
    private static void Hold(string item = null, int amount = 1)
    {
        if (item != null)
        {
            Player.Inventory.GetSlot(9).Reset();
            Player.Inventory.AddItem(item, Player.Inventory.GetSlot(9), amount);
        }
        Input.SetKey(item == null ? KeyCode.Alpha9 : KeyCode.Alpha0, true);
        Game.Frames(1);
        Input.SetKey(item == null ? KeyCode.Alpha9 : KeyCode.Alpha0, false);
        Game.Frames(1);
    }

    private static Vector3 Drift(float seconds)
    {
        Vector3 start = Raft.transform.position;
        Game.Seconds(seconds);
        return Raft.transform.position - start;
    }

    [Fact]
    public void TheHullUnderTheFoundationsGrowsAndShrinksWithThem()
    {
        Load();
        // The hull's collider under the line of foundations at x: its length, the z of its centre and its height.
        Vector3 Line(float x)
        {
            BoxCollider line = Raft.transform.Find("RaftCollision").GetComponentsInChildren<BoxCollider>().Single(box => box.transform.localPosition.x == x);
            return new Vector3(line.size.z, line.transform.localPosition.z, line.size.y);
        }
        Assert.Equal(new Vector3(3f, 0.75f, 0.5f), Line(0f));
        Place<Block>("Foundation", new Vector3(3f, 0f, 0f));
        Assert.Equal(new Vector3(1.5f, 0f, 0.5f), Line(3f));
        Place<Block>("Foundation", new Vector3(3f, 0f, 1.5f));
        Assert.Equal(new Vector3(3f, 0.75f, 0.5f), Line(3f));
        Player.transform.position = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(1.5f, 1f, 0.75f));
        Remove(BlockCreator.GetPlacedBlocks().Find(block => block.transform.localPosition == new Vector3(3f, 0f, 0f)));
        Assert.Equal(new Vector3(1.5f, 1.5f, 0.5f), Line(3f));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheRaftFloatsWithItsFoundationsAndDrifts()
    {
        Load();
        Game.Seconds(2f);
        Assert.True(Drift(2f).z > 1f);
        Assert.Equal(4, BlockCreator.FoundationCount);
        Assert.Equal(4, Bounds.FoundationCount);
        Assert.Equal(3f, Bounds.Width);
        Assert.Same(GameManager.Singleton.lockedPivot, Player.transform.parent);
        Assert.True(Player.PersonController.controller.isGrounded);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BlocksArePlacedDamagedAndRemovedByTheBlockCreator()
    {
        Load();
        Player.Inventory.AddItem("Plank", 3);
        Block block = Place<Block>("Foundation", new Vector3(3f, 0f, 0f));
        Assert.Equal(new Vector3(3f, 0f, 0f), block.transform.localPosition);
        Assert.Equal(3, Player.Inventory.GetItemCount("Plank"));
        Assert.Equal(5, RaftWeightManager.FoundationWeight);
        Assert.Equal(4.5f, Bounds.Width);

        block.SetHealth(40f);
        BlockCreator.UpdateHealthNetwork(block);
        Assert.Equal(40f, block.Health);
        block.SetHealth(0f);
        BlockCreator.UpdateHealthNetwork(block);
        Game.Frames(1);
        Assert.True(block == null);
        Assert.Equal(4, BlockCreator.FoundationCount);
        Assert.Equal(3f, Bounds.Width);

        Remove(BlockCreator.GetPlacedBlocks()[1]);
        Assert.Equal(3, BlockCreator.FoundationCount);
        Assert.Equal(4, Player.Inventory.GetItemCount("Plank"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ABlockChosenInTheBuildMenuIsPaidFromTheInventoryAndRefusedWithoutItsMaterials()
    {
        Load();
        Player.Inventory.AddItem("Plank", 6);
        Assert.Null(Game.Build(Player, "SteeringWheel", new Vector3(1.5f, 0.1f, 0f)));
        Player.Inventory.AddItem("Rope", 2);
        Block wheel = Game.Build(Player, "SteeringWheel", new Vector3(1.5f, 0.1f, 0f));
        Assert.Equal("SteeringWheel", wheel.buildableItem.UniqueName);
        Assert.Equal(new Vector3(1.5f, 0f, 0f), wheel.transform.localPosition);
        Assert.Equal(0, Player.Inventory.GetItemCount("Plank") + Player.Inventory.GetItemCount("Rope"));
        Assert.NotNull(Game.Build(Player, "Sail", new Vector3(0f, 0.1f, 1.5f)));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void APlaceableHeldOnTheHotbarIsPlacedWhereAimed()
    {
        Load();
        Block brick = Game.Build(Player, "Brick_Wet", new Vector3(1.5f, 0.1f, 0f));
        Assert.IsType<Brick_Wet>(brick);
        Assert.True(Vector3.Distance(new Vector3(1.5f, 0.1f, 0f), brick.transform.localPosition) < 0.01f);
        Assert.Equal(0, Player.Inventory.GetItemCount("Brick_Wet"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ThePaddleHeldOnTheHotbarPushesTheRaftAwayFromTheWaterItStrikes()
    {
        Load();
        Hold("Paddle");
        Game.AimAt(BlockCreator.GetPlacedBlocks()[3]);
        Vector3 back = -Network_Player.LocalPlayerCameraTransform.forward.XZOnly().normalized;
        Vector3 velocity = Raft.GetComponent<Rigidbody>().velocity;
        Game.Press(KeyCode.Mouse0);
        Assert.True(Vector3.Dot(Raft.GetComponent<Rigidbody>().velocity - velocity, back) > 0.5f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SailsEnginesSteeringAndAnchorsMoveAndHoldTheRaft()
    {
        Load();
        Sail sail = Place<Sail>("Sail", new Vector3(1.5f, 0.6f, 0f));
        Game.Use(sail);
        Assert.True(sail.open);
        Input.SetAxis("Mouse X", 3f);
        Game.Press(KeyCode.R, 0.5f);
        Input.SetAxis("Mouse X", 0f);
        Assert.InRange(sail.LocalRotation, 60f, 120f);
        Vector3 drift = Drift(2f);
        Assert.True(drift.x > 0.5f && drift.z > 0.5f, drift.ToString());
        Game.Use(sail);
        Assert.False(sail.open);

        MotorWheel motor = Place<MotorWheel>("MotorWheel", new Vector3(0f, 0.6f, 1.5f));
        EngineControls controls = Place<EngineControls>("EngineControls", new Vector3(1.5f, 0.6f, 1.5f));
        Hold("BioFuel");
        Game.Use(motor.FuelTank);
        Game.Use(controls.button_invertPower);
        Assert.True(motor.MotorIsRunning);
        Game.Seconds(0.5f);
        Assert.Equal(motor.PushDirection, RaftVelocityManager.MotorDirection);
        Game.Use(controls.button_reversal);
        Assert.False(motor.rotatesForward);

        Anchor_Stationary anchor = Place<Anchor_Stationary>("Anchor_Stationary", new Vector3(-1.5f, 0.6f, 1.5f));
        Game.Use(anchor);
        Assert.True(Raft.IsAnchored);
        Assert.True(Drift(10f).magnitude < 6f);
        Assert.True(anchor.AtBottom);
        Game.Use(anchor);
        Assert.False(Raft.IsAnchored);

        SteeringWheel wheel = Place<SteeringWheel>("SteeringWheel", new Vector3(-1.5f, 0.6f, 0f));
        float heading = Raft.transform.eulerAngles.y;
        Game.Use(wheel, KeyCode.Mouse0, 1f);
        Assert.True(wheel.SteeringRotation > 0f);
        Game.Seconds(1f);
        Assert.NotEqual(heading, Raft.transform.eulerAngles.y);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ARaftWidenedByARingOfFoundationsStaysWhereItIsAnchored()
    {
        Load();
        Vector3[] start = BlockCreator.GetPlacedBlocks().Select(block => block.transform.localPosition).ToArray();
        float[] steps = { -1.5f, 0f, 1.5f };
        foreach (Vector3 cell in start.SelectMany(c => steps.SelectMany(x => steps.Select(z => c + new Vector3(x, 0f, z)))).Distinct().Except(start))
        {
            Place<Block>("Foundation", cell);
        }
        Assert.Equal(16, BlockCreator.FoundationCount);
        SteeringWheel wheel = Place<SteeringWheel>("SteeringWheel", new Vector3(1.5f, 0.6f, 0f));
        Anchor_Stationary anchor = Place<Anchor_Stationary>("Anchor_Stationary", new Vector3(1.5f, 0.6f, 1.5f));
        // A touch of the wheel: the raft turns, slowly at first.
        Game.Use(wheel, KeyCode.Mouse0, 0.2f);
        Game.Use(anchor);
        Game.Seconds(10f);
        Assert.True(Raft.IsAnchored);
        Assert.True(Drift(30f).magnitude < 1f);
        // The crate lashed at the corner, under the foundation built there, is carried and dropped on the deck.
        Carry carry = Object.FindObjectOfType<Carry>();
        Player.transform.position = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(2f, 1f, -0.5f));
        Game.Use(carry);
        Game.Seconds(0.5f);
        Assert.Same(carry, Player.CarryingComponent.CarriedObject);
        Vector3 deck = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(0.5f, 0f, -0.5f));
        Game.AimAt(() => deck);
        Game.Press(KeyCode.E);
        Game.Seconds(0.5f);
        Assert.Null(Player.CarryingComponent.CarriedObject);
        Assert.True(Vector3.Distance(carry.transform.position, deck) < 1f, carry.transform.position + " " + deck);
        Game.Use(carry);
        Game.Seconds(0.5f);
        Assert.Same(carry, Player.CarryingComponent.CarriedObject);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AThrownAnchorHoldsTheRaft()
    {
        Load();
        Anchor_Throwable_Stand stand = Place<Anchor_Throwable_Stand>("Anchor_Throwable", new Vector3(1.5f, 0.6f, 1.5f));
        Game.Use(stand);
        Assert.False(stand.PickupModel.activeSelf);
        Game.Press(KeyCode.Mouse0);
        Assert.True(stand.HasThrownAnchor);
        Assert.False(Raft.IsAnchored);
        Game.Seconds(4f);
        Assert.True(stand.FullyAnchored);
        Assert.True(Raft.IsAnchored);
        Vector3 hook = stand.GetThrownAnchor().position;
        Assert.True(hook.y <= GameManager.OceanBottom && Vector3.Distance(hook, Player.transform.position) > 40f, hook.ToString());
        Assert.True(Drift(10f).magnitude < 6f);
        Assert.False(stand.block.canBeRemoved);
        Remove(stand.block);
        Assert.True(stand != null && Raft.IsAnchored);
        Transform thrown = stand.GetThrownAnchor();
        Game.Use(stand);
        Game.Frames(1);
        Assert.True(stand == null && thrown == null);
        Assert.False(Raft.IsAnchored);
        Assert.True(Drift(2f).magnitude > 0.5f);
        Assert.Equal(0, Player.Inventory.GetItemCount("Anchor_Throwable"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void RawFoodCooksOnAStandWithFuelAndIsCollected()
    {
        Load();
        CookingStand stand = PlaceInView<CookingStand>("CookingStand", "Slot");
        Player.Inventory.AddItem("Plank", 2);
        Hold();
        Game.Use(stand);
        Assert.Equal(1, stand.fuel.GetFuelCount());
        Assert.Equal(1, Player.Inventory.GetItemCount("Plank"));

        Hold("Raw_Mackerel");
        Game.Use(stand);
        Assert.Equal(0, Player.Inventory.GetItemCount("Raw_Mackerel"));
        Game.Seconds(1f);
        Assert.True(stand.fuel.IsBurning());
        Game.Seconds(2.5f);
        Assert.True(stand.cookingSlots[0].IsComplete);
        Game.Use(stand.cookingSlots[0]);
        Assert.Equal(1, Player.Inventory.GetItemCount("Cooked_Mackerel"));
        Assert.False(stand.cookingSlots[0].IsBusy);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ARecipeCooksInThePotWithFuelAndItsPortionsAreCollected()
    {
        Load();
        CookingTable_Pot pot = Place<CookingTable_Pot>("CookingPot", new Vector3(0f, 0.6f, 1.5f));
        CookingTable_Slot[] slots = pot.GetComponentsInChildren<CookingTable_Slot>();
        FuelNetwork fuel = pot.GetComponentInChildren<FuelNetwork>();
        Player.Inventory.AddItem("Plank", 1);
        Game.Use(fuel);
        Assert.Equal(1, pot.Fuel.GetFuelCount());
        Hold("Raw_Mackerel");
        Game.Use(slots[1]);
        Assert.False(slots[1].HasItem);
        Game.Use(slots[0]);
        Hold("Raw_Potato");
        Game.Use(slots[1]);
        Assert.True(slots[0].HasItem && slots[1].HasItem);

        Game.Use(pot);
        Assert.Equal(1u, pot.CurrentRecipe.RecipeIndex);
        Game.Seconds(3.5f);
        Assert.Equal(2u, pot.Portions);
        Hold("Bowl_Empty", 3);
        Game.Use(pot);
        Game.Use(pot);
        Game.Use(pot);
        Assert.Equal(2, Player.Inventory.GetItemCount("Bowl_FishStew"));
        Assert.Equal(1, Player.Inventory.GetItemCount("Bowl_Empty"));
        Assert.Null(pot.CurrentRecipe);

        Player.Inventory.AddItem("Plank", 1);
        Game.Use(fuel);
        Hold("Raw_Mackerel");
        Game.Use(slots[0]);
        Game.Use(pot);
        Game.Seconds(3.5f);
        Assert.True(pot.transform.Find("Goo").gameObject.activeSelf);
        Hold("Bowl_Empty");
        Game.Use(pot);
        Assert.Equal(1, Player.Inventory.GetItemCount("Bowl_Goo"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SaltWaterIsPurifiedOnAStandIntoAnEmptyCup()
    {
        Load();
        CookingStand_Purifier stand = PlaceInView<CookingStand_Purifier>("PurifierStand", "Slot");
        Player.Inventory.AddItem("Plank", 1);
        Hold();
        Game.Use(stand);
        Hold("Cup_SaltWater");
        Game.Use(stand);
        Assert.Equal("Cup_Empty", Player.Inventory.GetSelectedHotbarItem().UniqueName);
        Game.Seconds(3.5f);
        Assert.True(stand.cookingSlots[0].IsComplete);
        Game.Use(stand.cookingSlots[0]);
        Assert.Equal("Cup_Water", Player.Inventory.GetSelectedHotbarItem().UniqueName);
        Assert.False(stand.cookingSlots[0].IsBusy);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheElectricPurifierPumpsFreshWaterWhileItsBatteryLasts()
    {
        Load();
        Electric_Purifier purifier = Place<Electric_Purifier>("ElectricPurifier", new Vector3(0f, 0.6f, 1.5f));
        Game.Seconds(3f);
        Assert.Equal(0f, purifier.tank.CurrentTankAmount);
        Hold("Battery");
        Player.Inventory.GetSelectedHotbarSlot().SetUses(3);
        Game.Use(purifier.battery);
        Assert.Equal(0, Player.Inventory.GetItemCount("Battery"));
        Game.Seconds(4.2f);
        Assert.Equal(2f, purifier.tank.CurrentTankAmount);
        Assert.Equal(1, purifier.battery.BatteryUses);
        Game.Seconds(6f);
        Assert.Equal(3f, purifier.tank.CurrentTankAmount);
        Assert.False(purifier.battery.CanGiveElectricity);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void APipesTileTakesTheShapeOfItsNeighboursAsTheyArePlacedAndRemoved()
    {
        Load();
        BitmaskTile first = Place<BitmaskTile>("Pipe", new Vector3(0f, 0.6f, -1.5f));
        Assert.Equal(0, first.currentBitmaskValue);
        Assert.Equal("Pipe_Single", first.meshFilters[0].sharedMesh.name);
        BitmaskTile second = Place<BitmaskTile>("Pipe", new Vector3(1.5f, 0.6f, -1.5f));
        Assert.Equal((4, 2), (first.currentBitmaskValue, second.currentBitmaskValue));
        Assert.Equal("Pipe_End", first.meshFilters[0].sharedMesh.name);
        Assert.Equal(90f, first.rotationTransform.localEulerAngles.y, 2);
        Assert.Equal(270f, second.rotationTransform.localEulerAngles.y, 2);
        Place<Block>("Pipe", new Vector3(-1.5f, 0.6f, -1.5f));
        Assert.Equal(6, first.currentBitmaskValue);
        Assert.Equal("Pipe_Straight", first.meshFilters[0].sharedMesh.name);
        Remove(first.GetComponent<Block>());
        Assert.Equal(0, second.currentBitmaskValue);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AnOldSavesFoundationArmorReinforcesTheFoundationUnderIt()
    {
        Load();
        Block foundation = BlockCreator.GetPlacedBlocks().First(block => block.CompareTag("Foundation"));
        int blocks = BlockCreator.GetPlacedBlocks().Count;
        RGD_Block armor = new RGD_Block(foundation.buildableItem, foundation.transform.localPosition, Vector3.zero) { blockIndex = 96 };
        Assert.Null(BlockCreator.RestoreBlock(armor));
        Assert.True(foundation.Reinforced);
        Assert.Equal(blocks, BlockCreator.GetPlacedBlocks().Count);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void FuelIsPouredIntoTanksExtractedAndTakenOutAndPipesJoinTanks()
    {
        Load();
        Tank tank = Place<Tank>("FuelTank", new Vector3(0f, 0.6f, 1.5f));
        Tank other = Place<Tank>("FuelTank", new Vector3(1.5f, 0.6f, 0f));
        Pipe Pipe(Tank t) => t.GetComponentInParent<Block>().GetComponentInChildren<Pipe>();
        Assert.NotSame(Pipe(tank).pipeGroup, Pipe(other).pipeGroup);
        Block pipe = Place<Block>("Pipe", new Vector3(1.5f, 0.6f, 1.5f));
        Assert.Same(Pipe(tank).pipeGroup, Pipe(other).pipeGroup);
        Remove(pipe);
        Assert.NotSame(Pipe(tank).pipeGroup, Pipe(other).pipeGroup);

        Hold("BioFuel", 2);
        Game.Use(tank);
        Game.Use(tank);
        Assert.Equal(4f, tank.CurrentTankAmount);
        Assert.Equal(0, Player.Inventory.GetItemCount("BioFuel"));
        Hold("Canister_Empty");
        Game.Use(tank.GetComponentInChildren<InteractableButton_Tank>());
        Assert.Equal(2f, tank.CurrentTankAmount);
        Assert.Equal(1, Player.Inventory.GetItemCount("BioFuel"));

        Placeable_BiofuelExtractor extractor = Place<Placeable_BiofuelExtractor>("BiofuelExtractor", new Vector3(1.5f, 0.6f, 1.5f));
        Hold("Honey", 2);
        Game.Use(extractor.honeyTank);
        Hold("Raw_Potato", 2);
        Game.Use(extractor.processingTank);
        Game.Seconds(1.5f);
        Assert.Equal(0f, extractor.outputTank.CurrentTankAmount);
        Game.Use(extractor.processingTank);
        Game.Seconds(1.5f);
        Assert.Equal(0f, extractor.processingTank.CurrentTankAmount);
        Assert.True(extractor.outputTank.IsFull);
        int fuel = Player.Inventory.GetItemCount("BioFuel");
        Game.Use(extractor.outputButton);
        Assert.Equal(fuel + 1, Player.Inventory.GetItemCount("BioFuel"));
        Assert.Equal(0f, extractor.outputTank.CurrentTankAmount);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BatteriesAreInsertedTakenOutAndChargedFromFuel()
    {
        Load();
        BatteryCharger charger = Place<BatteryCharger>("BatteryCharger", new Vector3(0f, 0.6f, 1.5f));
        Hold("Battery");
        Player.Inventory.GetSelectedHotbarSlot().SetUses(10);
        Game.Use(charger.batteryL);
        Assert.Equal(10, charger.batteryL.BatteryUses);

        Hold("BioFuel");
        Game.Use(charger.fuelTank);
        Assert.Equal(0, Player.Inventory.GetItemCount("BioFuel"));
        Game.Seconds(5f);
        Assert.Equal(18, charger.batteryL.BatteryUses);
        Assert.Equal(0f, charger.fuelTank.CurrentTankAmount);
        Hold();
        Game.Use(charger.batteryL);
        Assert.True(charger.batteryL.BatterySlotIsEmpty);
        Assert.False(charger.batteryL.On);
        Assert.Equal(18, Player.Inventory.allSlots.Find(s => s.GetItemBase()?.UniqueName == "Battery").itemInstance.Uses);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BlocksAreSavedAndRestoredWithTheWorld()
    {
        Load();
        string world = SaveAndLoad.CurrentGameFileName = "Raft world";
        Sail sail = Place<Sail>("Sail", new Vector3(1.5f, 0.6f, 0f));
        Game.Use(sail);
        CookingStand stand = Place<CookingStand>("CookingStand", new Vector3(1.5f, 0.6f, 1.5f));
        Player.Inventory.AddItem("Plank", 1);
        Hold();
        Game.Use(stand);
        Block damaged = Place<Block>("Foundation", new Vector3(-1.5f, 0f, 0f));
        damaged.SetHealth(30f);
        Remove(BlockCreator.GetPlacedBlocks()[2]);
        ComponentManager<PauseMenu>.Value.Button_SaveGame();

        Game.Load(Scenes.MainMenuScene);
        GameManager.IsInNewGame = false;
        SaveAndLoad.CurrentGameFileName = world;
        ComponentManager<Dravelin_Network>.Value.HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        Game.Frames(5);

        Assert.Equal(6, BlockCreator.GetPlacedBlocks().Count);
        Assert.Equal(4, Bounds.FoundationCount);
        Assert.Equal(30f, BlockCreator.GetPlacedBlocks().Find(b => b.transform.localPosition == new Vector3(-1.5f, 0f, 0f)).Health);
        Assert.True(Object.FindObjectOfType<Sail>().open);
        Assert.Equal(1, Object.FindObjectOfType<CookingStand>().fuel.GetFuelCount());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ACookingPotSavedWhileCookingIsBackCookingAfterALoadAndItsFoodIsTakenWithABowl()
    {
        Load();
        SaveAndLoad.CurrentGameFileName = "Raft pot world";
        CookingTable_Pot pot = Place<CookingTable_Pot>("CookingPot", new Vector3(0f, 0.6f, 1.5f));
        CookingTable_Slot[] slots = pot.GetComponentsInChildren<CookingTable_Slot>();
        Player.Inventory.AddItem("Plank", 1);
        Game.Use(pot.GetComponentInChildren<FuelNetwork>());
        Hold("Raw_Mackerel");
        Game.Use(slots[0]);
        Hold("Raw_Potato");
        Game.Use(slots[1]);
        Game.Use(pot);
        Game.Seconds(1f);
        ComponentManager<PauseMenu>.Value.Button_SaveGame();
        Assert.Empty(Game.Errors);
        Game.Reload();
        Game.Frames(5);

        pot = Object.FindObjectOfType<CookingTable_Pot>();
        Assert.Equal((1u, 0u, true), (pot.CurrentRecipe.RecipeIndex, pot.Portions, pot.Fuel.IsBurning()));
        Game.Seconds(3.5f);
        Hold("Bowl_Empty");
        Game.Use(pot);
        Assert.Equal(1, Player.Inventory.GetItemCount("Bowl_FishStew"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AFuelTanksContentsAndAWetBrickAreSavedAndRestored()
    {
        Load();
        SaveAndLoad.CurrentGameFileName = "Raft tank world";
        Tank tank = Place<Tank>("FuelTank", new Vector3(0f, 0.6f, 1.5f));
        Hold("BioFuel", 2);
        Game.Use(tank);
        Game.Use(tank);
        Place<Brick_Wet>("Brick_Wet", new Vector3(1.5f, 0.2f, 0f));
        Game.Seconds(3.5f);
        ComponentManager<PauseMenu>.Value.Button_SaveGame();
        Game.Reload();
        Game.Frames(5);

        Assert.Equal(4f, BlockCreator.GetPlacedBlocks().Find(b => b.buildableItem.UniqueName == "FuelTank").GetComponentInChildren<Tank>().CurrentTankAmount);
        Assert.True(((Brick_Wet)BlockCreator.GetPlacedBlocks().Find(b => b is Brick_Wet)).Complete);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AntennasConnectToTheRecieverWhichFindsAFrequencyAndDrainsItsBattery()
    {
        Load();
        Reciever reciever = Place<Reciever>("Reciever", new Vector3(-1.5f, 0.6f, 0f));
        Reciever_Antenna[] antennas = { Place<Reciever_Antenna>("Antenna", new Vector3(0f, 0.6f, -1.5f)), Place<Reciever_Antenna>("Antenna", new Vector3(-1.5f, 0.6f, 3f)) };
        Game.Frames(2);
        Assert.All(antennas, antenna => Assert.True(antenna.ConnectedToReciever));
        Assert.False(reciever.HasMaxAntennas());
        Reciever_Antenna third = Place<Reciever_Antenna>("Antenna", new Vector3(3f, 0.6f, 0f));
        Game.Frames(2);
        Assert.True(reciever.HasMaxAntennas());

        InteractableButton_Networked[] buttons = reciever.GetComponentsInChildren<InteractableButton_Networked>();
        Game.Use(buttons[2]);
        Assert.False(reciever.battery.On);
        Hold("Battery");
        Game.Use(reciever.battery);
        Game.Use(buttons[2]);
        Assert.True(reciever.battery.On);
        int uses = reciever.battery.BatteryUses;
        Game.Seconds(10.5f);
        Assert.Equal(uses - 1, reciever.battery.BatteryUses);
        int[] dialled = new int[3];
        foreach (RecieverFrequency frequency in new[] { RecieverFrequency.AllFrequencies[2], RecieverFrequency.AllFrequencies[0] })
        {
            for (int i = 0; i < 3; i++)
            {
                for (; dialled[i] != frequency.numbers[i]; dialled[i] = (dialled[i] + 1) % 10)
                {
                    Game.Use(buttons[1]);
                }
                Game.Use(buttons[0]);
            }
            Game.Frames(1);
            Assert.Same(frequency, reciever.TargetedFrequency);
            Reciever_Dot[] dots = reciever.GetRecieverRadarDots();
            Assert.NotEmpty(dots);
            Assert.Equal(frequency.chunkPointType == ChunkPointType.Landmark_RadioTower ? dots.Length : 0, dots.Count(dot => dot.targetedByReciever));
        }
        Assert.All(antennas, antenna => Assert.True(antenna.HasValidConnection));

        third.transform.localPosition = new Vector3(3f, 3f, 0f);
        Game.Frames(1);
        Assert.False(third.HasValidConnection);
        Assert.Null(reciever.TargetedFrequency);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheNoteShowsTheRadioTowersFrequencyOfTheLoadedWorldWhichTheRecieverShowsAsItIsDialled()
    {
        Load();
        SaveAndLoad.CurrentGameFileName = "Raft radio world";
        ComponentManager<PauseMenu>.Value.Button_SaveGame();
        string saved = RecieverFrequency.AllFrequencies[0].ToString();
        // A new start of the program draws other frequencies; the loaded world brings back its own.
        RecieverFrequency.AllFrequencies[0].numbers = RecieverFrequency.AllFrequencies[0].numbers.Select(n => (n + 1) % 10).ToArray();
        Game.Reload();
        Game.Frames(5);
        NoteBookNotePickup note = Object.FindObjectOfType<NoteBookNotePickup>();
        Assert.Equal(saved, note.GetComponentInChildren<TMPro.TextMeshPro>().text);
        Game.Use(note);
        Game.Press(KeyCode.N);
        string page = GameObject.Find("Note1").GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
        Assert.Equal(saved, page);
        Game.Press(KeyCode.N);

        Reciever reciever = Place<Reciever>("Reciever", new Vector3(-1.5f, 0.6f, 0f));
        Place<Reciever_Antenna>("Antenna", new Vector3(0f, 0.6f, -1.5f));
        Place<Reciever_Antenna>("Antenna", new Vector3(-1.5f, 0.6f, 3f));
        Place<Reciever_Antenna>("Antenna", new Vector3(3f, 0.6f, 0f));
        InteractableButton_Networked[] buttons = reciever.GetComponentsInChildren<InteractableButton_Networked>();
        Hold("Battery");
        Game.Use(reciever.battery);
        Game.Use(buttons[2]);
        TMPro.TextMeshPro shown = reciever.GetComponentInChildren<TMPro.TextMeshPro>();
        for (int i = 0; i < 3; i++)
        {
            while (shown.text[i] != page[i])
            {
                Game.Use(buttons[1]);
            }
            Game.Use(buttons[0]);
        }
        Game.Frames(1);
        Assert.Equal(page, shown.text);
        Assert.Equal(ChunkPointType.Landmark_RadioTower, reciever.TargetedFrequency.chunkPointType);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void DoorsAndCupboardsOpenAndCloseBricksDryAndFireworksExplode()
    {
        Load();
        Door door = Place<Door>("Door", new Vector3(0f, 0.6f, 1.5f));
        Game.Use(door);
        Assert.True(door.open);
        Game.Use(door);
        Assert.False(door.open);

        Placeable_Interactable_OpenClose cupboard = Place<Placeable_Interactable_OpenClose>("Cupboard", new Vector3(1.5f, 0.6f, 1.5f));
        InteractableButton_Networked button = cupboard.GetComponentInChildren<InteractableButton_Networked>();
        Game.Use(button);
        Assert.True(cupboard.GetComponent<Animator>().GetBool("Open"));
        Game.Use(button);
        Assert.False(cupboard.GetComponent<Animator>().GetBool("Open"));

        Brick_Wet brick = Place<Brick_Wet>("Brick_Wet", new Vector3(1.5f, 0.2f, 0f));
        Game.Use(brick);
        Assert.False(brick.Complete);
        Game.Seconds(3f);
        Assert.True(brick.Complete);
        Game.Use(brick);
        Assert.Equal(1, Player.Inventory.GetItemCount("Brick_Dry"));
        Assert.True(brick == null);

        Block_Firework firework = Place<Block_Firework>("Firework", new Vector3(0f, 0.6f, -1.5f));
        Game.Use(firework);
        Game.Seconds(1.2f);
        Firework rocket = Object.FindObjectOfType<Firework>();
        Assert.NotNull(rocket);
        Game.Seconds(1.2f);
        Assert.True(rocket == null);
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        Game.Seconds(5f);
        Assert.True(firework == null);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ACropIsPlantedWateredBySprinklerGrowsAndIsHarvested()
    {
        Load();
        Cropplot cropplot = Place<Cropplot>("Cropplot", new Vector3(1.5f, 0.6f, 0f));
        PlantationSlot slot = cropplot.plantationSlots[0];
        Hold("Seed_Potato");
        Game.Use(slot);
        Assert.True(slot.busy);
        Assert.Equal(0, Player.Inventory.GetItemCount("Seed_Potato"));
        Game.Seconds(4f);
        Assert.False(slot.plant.FullyGrown());

        Sprinkler sprinkler = Place<Sprinkler>("Sprinkler", new Vector3(0f, 0.6f, -1.5f));
        Hold("Cup_Water");
        Game.Use(sprinkler.waterTank);
        Assert.Equal(1f, sprinkler.waterTank.CurrentTankAmount);
        Game.Seconds(3f);
        Assert.False(slot.plant.IsWatered);
        Hold("Battery");
        Game.Use(sprinkler.battery);
        Game.Seconds(2.2f);
        Assert.True(slot.plant.IsWatered);
        Assert.Equal(0f, sprinkler.waterTank.CurrentTankAmount);
        Game.Seconds(3.2f);
        Assert.True(slot.plant.FullyGrown());
        Game.Use(slot);
        Assert.False(slot.busy);
        Assert.Equal(2, Player.Inventory.GetItemCount("Raw_Potato"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheBlockLookedAtIsPaintedWithThePaintBrush()
    {
        Load();
        Hold("PaintBrush");
        Input.SetAxis("Mouse Y", -100f);
        Game.Frames(1);
        Input.SetAxis("Mouse Y", 0f);
        Game.Seconds(2f);
        Assert.True(Helper.HitAtCursor(out RaycastHit hit, global::Player.UseDistance, LayerMasks.MASK_Block));
        Block block = hit.transform.GetComponentInParent<Block>();
        Input.SetKey(KeyCode.Mouse1, true);
        Game.Frames(2);
        ExecuteEvents.Execute(GameObject.Find("PrimaryColor").transform.Find("Orange").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Input.SetKey(KeyCode.Mouse1, false);
        Game.Frames(2);
        Player.Inventory.AddItem("Color_Red", 1);
        Game.Press(KeyCode.Mouse0);
        Assert.Null(block.currentColorA);
        Assert.Equal(1, Player.Inventory.GetItemCount("Color_Red"));

        Player.Inventory.AddItem("Color_Yellow", 1);
        Game.Press(KeyCode.Mouse0);
        Hold();
        Assert.Equal("Orange", block.currentColorA.name);
        Assert.True(block.HasColor(block.currentColorA, block.currentColorA, 3, 0u));
        Assert.Equal(new[] { 0, 0 }, new[] { "Color_Red", "Color_Yellow" }.Select(Player.Inventory.GetItemCount));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheCostsOfARecipeAndABlockAreShownAndAMaterialIsQuickCraftedFromTheInventory()
    {
        Load();
        CookingTable_Recipe_UI recipe = Place<CookingTable_Recipe_UI>("Recipe_FishStew", new Vector3(0f, 0.6f, 1.5f));
        Game.Frames(1);
        Assert.Equal("Fish stew", recipe.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(new[] { "Raw_Mackerel", "Raw_Potato" }, recipe.GetComponentsInChildren<BuildingUI_CostBox_Sub>().Select(sub => sub.item.UniqueName));
        Assert.All(recipe.GetComponentsInChildren<BuildingUI_CostBox>(), box => Assert.Equal("x1", box.transform.Find("Amount").GetComponent<TMPro.TextMeshProUGUI>().text));

        Hold("Hammer");
        Player.Inventory.AddItem("Plank", 6);
        Player.Inventory.AddItem("Thatch", 2);
        Assert.True(ComponentManager<CanvasHelper>.Value.OpenMenuCloseOther(MenuType.BuildMenu, true));
        ExecuteEvents.Execute(GameObject.Find("Navigation"), new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(GameObject.Find("SelectSteeringWheel"), new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Game.Frames(2);
        BuildingUI_CostBox[] boxes = GameObject.Find("PanelCost").GetComponentsInChildren<BuildingUI_CostBox>();
        Text Amount(int box) => boxes[box].transform.Find("Amount").GetComponent<Text>();
        Assert.Equal("6/6", Amount(0).text);
        Assert.Equal("0/2", Amount(1).text);
        Assert.Equal(0.5f, boxes[1].GetComponent<CanvasGroup>().alpha);

        BuildingUI_Costbox_Sub_Crafting plank = boxes[0].GetComponentInChildren<BuildingUI_Costbox_Sub_Crafting>();
        ExecuteEvents.Execute(plank.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Assert.Null(plank.GetComponentInChildren<Button>());
        BuildingUI_Costbox_Sub_Crafting rope = boxes[1].GetComponentInChildren<BuildingUI_Costbox_Sub_Crafting>();
        ExecuteEvents.Execute(rope.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Assert.Equal("Rope", Player.Inventory.itemNameText.text);
        Game.Frames(1);
        Button quickCraft = rope.GetComponentInChildren<Button>();
        Assert.True(quickCraft.interactable);
        ExecuteEvents.Execute(quickCraft.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Game.Frames(1);
        Assert.Equal(1, Player.Inventory.GetItemCount("Rope"));
        Assert.Equal(0, Player.Inventory.GetItemCount("Thatch"));
        Assert.Equal("1/2", Amount(1).text);
        Assert.False(quickCraft.interactable);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AnItemIsResearchedAtTheTableAndABlueprintLearned()
    {
        Load();
        ResearchTable table = Place<ResearchTable>("ResearchTable", new Vector3(0f, 0.6f, 1.5f));
        Inventory_ResearchTable research = table.InventoryReference;
        ResearchMenuItem cupboard = research.GetMenuItems().Find(menuItem => menuItem.GetItem().UniqueName == "Cupboard");
        Assert.DoesNotContain(research.GetMenuItems(), menuItem => menuItem.GetItem().UniqueName == "Foundation");
        Hold("Plank", 3);
        Game.Use(table);
        Assert.Equal(MenuType.Inventory, CanvasHelper.ActiveMenu);
        Input.SetKey(KeyCode.LeftShift, true);
        ExecuteEvents.Execute(Player.Inventory.GetSlot(9).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.Equal(3, table.Slot.itemInstance.Amount);
        Assert.False(cupboard.CanLearn());

        research.transform.Find("Research").GetComponent<Button>().onClick.Invoke();
        Assert.True(research.HasBeenResearched(ItemManager.GetItemByName("Plank")));
        Assert.Equal(2, table.Slot.itemInstance.Amount);
        research.transform.Find("Research").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, table.Slot.itemInstance.Amount);
        Assert.True(cupboard.CanLearn());
        cupboard.GetComponentInChildren<Button>().onClick.Invoke();
        Assert.True(cupboard.Learned);

        Game.Seconds(0.2f);
        Game.Press(KeyCode.E);
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.False(table.IsOccupied);

        // The research is saved with the world and restored when it is loaded by a new run, whose recipes start unlearned.
        SaveAndLoad.CurrentGameFileName = "Researched world";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        cupboard.GetItem().settings_recipe.Learned = false;
        Game.Reload();
        Game.Frames(5);
        Assert.True(ComponentManager<Inventory_ResearchTable>.Value.HasBeenResearched(ItemManager.GetItemByName("Plank")));
        Assert.True(cupboard.GetItem().settings_recipe.Learned);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AStorageIsOpenedFilledAndClosedAndAChairSatOn()
    {
        Load();
        Storage_Small storage = Place<Storage_Small>("Storage_Small", new Vector3(0f, 0.6f, 1.5f));
        Hold("Plank", 5);
        Game.Use(storage);
        Assert.True(storage.IsOpen);
        Assert.Equal(MenuType.Inventory, CanvasHelper.ActiveMenu);
        Input.SetKey(KeyCode.LeftShift, true);
        ExecuteEvents.Execute(Player.Inventory.GetSlot(9).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.Equal(5, storage.GetInventoryReference().GetItemCount("Plank"));
        Assert.Equal(0, Player.Inventory.GetItemCount("Plank"));
        Game.Seconds(0.2f);
        Game.Press(KeyCode.Tab);
        Assert.False(storage.IsOpen);
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.False(storage.GetInventoryReference().gameObject.activeSelf);
        PlayerSeat chair = Place<PlayerSeat>("Chair", new Vector3(1.5f, 0.6f, 0f));
        Game.Frames(1);
        Game.Use(chair);
        AttachPlayer seat = chair.GetComponentInChildren<AttachPlayer>();
        Assert.Same(Player, seat.carriedPlayer);
        Game.Use(chair);
        Assert.Same(Player, seat.carriedPlayer);
        Game.Press(KeyCode.Space);
        Assert.Null(seat.carriedPlayer);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ASignIsWrittenOnWithinItsLimits()
    {
        Load();
        TrophyTextwriter sign = Place<TrophyTextwriter>("Sign", new Vector3(0f, 0.6f, 1.5f));
        Game.Frames(1);
        Game.Use(sign);
        Assert.True(sign.GetIsBeingEdited());
        Assert.Equal(MenuType.TextWriter, CanvasHelper.ActiveMenu);
        InputField input = GameObject.Find("TextWriterInput").GetComponent<InputField>();
        input.text = "Hello raft world";
        ExecuteEvents.Execute(GameObject.Find("TextWriterDone"), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Assert.Equal("Hello raft", sign.GetText());
        Assert.False(sign.GetIsBeingEdited());
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ATikiTotemStackedInOrderIsCompleted()
    {
        Load();
        string[] pieces = { "Tiki_Feet", "Tiki_Mid1", "Tiki_Mid2", "Tiki_Head" };
        for (int i = 0; i < pieces.Length; i++)
        {
            Place<Block>(pieces[i], new Vector3(1.5f, 0.5f + 0.45f * i, 0f));
        }
        Game.Seconds(10f);
        Assert.DoesNotContain(BlockCreator.GetPlacedBlocks(), block => System.Array.IndexOf(pieces, block.buildableItem.UniqueName) >= 0);
        Block totem = BlockCreator.GetPlacedBlocks().Find(block => block.buildableItem.UniqueName == "TikiTotem");
        Assert.True(Vector3.Distance(new Vector3(1.5f, 0.1f, 0f), totem.transform.localPosition) < 0.01f);
        Assert.True(totem.transform.Find("Mask").gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheCalendarShowsTheDayAndTurnsAfterMidnight()
    {
        Load();
        TMPro.TextMeshPro day = Place<Calendar>("Calendar", new Vector3(0f, 0.6f, 1.5f)).GetComponentInChildren<TMPro.TextMeshPro>();
        Assert.Equal("0", day.text);
        ComponentManager<UnityEngine.AzureSky.AzureSkyController>.Value.timeOfDay.hour = 23.9f;
        Game.Seconds(6f);
        Assert.Equal("1", day.text);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SleepingThroughTheNightFromTheEveningTurnsTheCalendarAndFromAfterMidnightDoesNot()
    {
        Load();
        TMPro.TextMeshPro day = Place<Calendar>("Calendar", new Vector3(0f, 0.6f, 1.5f)).GetComponentInChildren<TMPro.TextMeshPro>();
        Bed bed = Place<Bed>("Bed", new Vector3(1.5f, 0.6f, 0f));
        UnityEngine.AzureSky.AzureSkyController sky = ComponentManager<UnityEngine.AzureSky.AzureSkyController>.Value;
        // A night slept from 21:00 counts its day; a sleep begun at 03:00, after midnight, counts none.
        foreach (float bedtime in new[] { 21f, 3f })
        {
            sky.timeOfDay.hour = bedtime;
            Game.Use(bed);
            Game.Frames(10);
            Assert.Equal(6f, sky.timeOfDay.hour, 0);
            Assert.Equal("1", day.text);
            Game.Press(KeyCode.Space);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheClocksPointerTurnsWithTheTimeOfDay()
    {
        Load();
        Transform pointer = Place<Clock>("Clock", new Vector3(0f, 0.6f, 1.5f)).transform.Find("Pointer");
        ComponentManager<UnityEngine.AzureSky.AzureSkyController>.Value.timeOfDay.hour = 15f;
        Game.Frames(1);
        Assert.Equal(90f, pointer.localEulerAngles.z, 0);
        Game.Seconds(10f);
        Assert.Equal(96f, pointer.localEulerAngles.z, 0);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheColorMachineMakesPaintWhileTheRaftMovesAndStopsWhenItIsAnchored()
    {
        Load();
        CookingStand machine = PlaceInView<CookingStand>("ColorMachine", "Slot");
        Hold("Seed_Flower_Red");
        Game.Use(machine);
        Game.Seconds(3.5f);
        Assert.True(machine.cookingSlots[0].IsComplete);
        Assert.True(machine.GetComponent<Animator>().GetFloat("WheelSpeed") > 0.9f);
        Game.Use(machine.cookingSlots[0]);
        Assert.Equal(1, Player.Inventory.GetItemCount("Color_Red"));

        Hold("PaintBrush");
        Input.SetKey(KeyCode.Mouse1, true);
        Game.Frames(2);
        ExecuteEvents.Execute(GameObject.Find("PrimaryColor").transform.Find("Red").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Input.SetKey(KeyCode.Mouse1, false);
        Game.Frames(2);
        Game.AimAt(BlockCreator.GetPlacedBlocks()[0]);
        Game.Press(KeyCode.Mouse0);
        Assert.Equal("Red", BlockCreator.GetPlacedBlocks()[0].currentColorA?.name);
        Assert.Equal(0, Player.Inventory.GetItemCount("Color_Red"));

        Game.Use(Place<Anchor_Stationary>("Anchor_Stationary", new Vector3(-1.5f, 0.6f, 1.5f)));
        Game.Seconds(5f);
        Assert.False(Raft.Moving);
        Hold("Seed_Flower_Blue");
        Game.Use(machine);
        Game.Seconds(3.5f);
        Assert.False(machine.fuel.IsBurning() || machine.cookingSlots[0].IsComplete);
        Assert.True(machine.GetComponent<Animator>().GetFloat("WheelSpeed") < 0.1f);
        Assert.Empty(Game.Errors);
    }
}
