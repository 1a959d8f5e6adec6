using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureTests
{
    private static Network_Player Player => ComponentManager<Dravelin_Network>.Value.GetLocalPlayer();

    /// <summary>Loads the main scene and has the game create the creature at the offset from the player.</summary>
    private static T Spawn<T>(AI_NetworkBehaviourType type, Vector3 offset) where T : AI_NetworkBehaviour
    {
        Game.Load(Scenes.MainScene);
        Game.Seconds(1f);
        T behaviour = (T)ComponentManager<Network_Host_Entities>.Value.CreateAINetworkBehaviour(type, Player.transform.position + offset);
        Game.Frames(2);
        return behaviour;
    }

    /// <summary>Sails to the landmark and has the player walk into the trigger of the creature's spawner (the mama bear's
    /// spawns her as the landmark appears), then step the given distance away on the island.</summary>
    private static T SpawnAtTheLandmark<T>(AI_NetworkBehaviourType type, float away, GameMode mode = GameMode.Normal) where T : AI_NetworkBehaviour
    {
        Game.Load(Scenes.MainScene, 5, mode);
        Game.SailToTheLandmarkOrNearestChunkPoint(ComponentManager<Raft>.Value.transform);
        Landmark landmark = WorldManager.AllLandmarks.Single();
        Until(() => landmark.isSpawned, 2.1f);
        LandmarkEntitySpawner spawner = landmark.spawners.Last(s => s.spawnabeEntityTypes[0] == type);
        Player.transform.SetParent(null);
        Player.transform.position = spawner.transform.position + Vector3.up;
        Until(() => spawner.spawnedEntityBehaviour != null, 0.1f);
        Player.transform.position = Vector3.MoveTowards(spawner.transform.position, landmark.transform.position, away) + Vector3.up;
        Game.Frames(2);
        return (T)spawner.spawnedEntityBehaviour;
    }

    private static void Damage(AI_NetworkBehaviour behaviour, float damage)
    {
        ComponentManager<Network_Host>.Value.DamageEntity(behaviour.networkEntity, null, damage, behaviour.transform.position, Vector3.up, EntityType.Player);
    }

    /// <summary>Stands the player beside the creature on the island's side, aims at its body and holds E until it is gone or the time is up.</summary>
    private static void HoldEAt(AI_NetworkBehaviour creature, float seconds)
    {
        Vector3 inwards = (WorldManager.AllLandmarks.Single().transform.position - creature.transform.position).XZOnly().normalized;
        Player.transform.position = creature.transform.position + inwards * 2f + Vector3.up;
        Game.AimAt(creature);
        Input.SetKey(KeyCode.E, true);
        for (int i = 0; i < seconds / Engine.FrameTime && creature != null; i++)
        {
            Game.Frames(1);
        }
        Input.ResetAll();
        Game.Frames(2);
    }

    [Fact]
    public void ABoarAtTheLandmarkIsShotDeadWithTheBowAndButcheredByHoldingEAtItsBody()
    {
        AI_NetworkBehaviour_Boar boar = SpawnAtTheLandmark<AI_NetworkBehaviour_Boar>(AI_NetworkBehaviourType.Boar, 6f, GameMode.Peaceful);
        Network_Player player = Player;
        Assert.Same(boar, NetworkIDManager.GetNetworkIDFromObjectIndex<AI_NetworkBehaviour>(boar.ObjectIndex));
        ShootDead(boar, 20);
        Assert.Same(boar.boarSM.deadState, boar.boarSM.currentState);

        Until(() => boar.boarSM.movement.agent.velocity == Vector3.zero, 15f);
        HoldEAt(boar, 4f);
        Assert.True(boar == null);
        Assert.Equal(2, player.Inventory.GetItemCount("Raw_Meat"));
        Assert.Empty(Game.Errors);
    }

    /// <summary>Holds the bow and shoots stone arrows at the creature's body until it is dead or the arrows are spent.</summary>
    private static void ShootDead(AI_NetworkBehaviour creature, int arrows)
    {
        Network_Player player = Player;
        player.Inventory.AddItem("Arrow_Stone", arrows);
        Game.Hold(player, "Bow");
        Transform camera = player.Camera.transform;
        Collider body = creature.transform.Find("Body").GetComponent<Collider>();
        for (int shot = 0; shot < arrows && !creature.networkEntity.IsDead; shot++)
        {
            Input.SetKey(KeyCode.Mouse0, true);
            Game.Seconds(1f);
            // Above the body by the fall of the arrow (20 m/s) on its way along the aim.
            Game.AimAt(() =>
            {
                Vector3 aim = body.bounds.center;
                for (int i = 0; i < 3; i++)
                {
                    aim = body.bounds.center + Vector3.up * 0.0123f * (aim - camera.position).sqrMagnitude;
                }
                return aim;
            });
            Input.SetKey(KeyCode.Mouse0, false);
            Game.Seconds(0.3f);
        }
    }

    /// <summary>Tells whether a point lies over the island's ground: over its own square or the cave's box, turned with the landmark.</summary>
    private static System.Func<Vector3, bool> OverTheIsland()
    {
        Transform landmark = WorldManager.AllLandmarks.Single().transform;
        Transform island = landmark.Find("Ground");
        Transform cave = landmark.Find("MamaBearCave");
        return at =>
        {
            Vector3 onIsland = island.InverseTransformPoint(at);
            Vector3 inCave = cave.InverseTransformPoint(at);
            return Mathf.Abs(onIsland.x) <= 20.01f && Mathf.Abs(onIsland.z) <= 20.01f || Mathf.Abs(inCave.x) <= 10.01f && Mathf.Abs(inCave.z) <= 20.01f;
        };
    }

    /// <summary>Runs frames until the condition holds (for at most the given time), the creature on the island's ground
    /// all the while: on top of its own square or the cave's box, turned with the landmark; returns the way it went.</summary>
    private static float OnTheGround(Component creature, float seconds, System.Func<bool> condition = null)
    {
        float top = WorldManager.AllLandmarks.Single().transform.Find("Ground").GetComponent<Collider>().bounds.max.y;
        System.Func<Vector3, bool> overTheIsland = OverTheIsland();
        float way = 0f;
        for (int i = 0; i < seconds / Engine.FrameTime && (condition == null || !condition()); i++)
        {
            Vector3 from = creature.transform.position;
            Game.Frames(1);
            Vector3 at = creature.transform.position;
            way += Vector3.Distance(from, at);
            Assert.InRange(at.y, top - 0.1f, top + 0.1f);
            Assert.True(overTheIsland(at), $"{at} is off the ground");
        }
        Assert.True(condition == null || condition());
        return way;
    }

    [Fact]
    public void TheBoarWandersSpotsChasesChargesImpalesIsStunnedAndRunsAwayOnTheIslandsGround()
    {
        AI_NetworkBehaviour_Boar boar = SpawnAtTheLandmark<AI_NetworkBehaviour_Boar>(AI_NetworkBehaviourType.Boar, 16f);
        Network_Player player = Player;
        AI_StateMachine_Boar machine = boar.boarSM;
        StepAway();
        List<string> states = new List<string>();
        machine.OnEnterState += state => states.Add(state.name);
        Network_Player impaled = null;
        machine.attachPlayer.OnStartCarryPlayer += carried => impaled = carried;
        Assert.True(OnTheGround(boar, 3f) > 3f);
        Assert.Empty(states);
        Assert.Equal("Walk", machine.currentState.name);

        // The player 12 m from it towards the island's middle: it charges him, is stunned past him and flees on.
        Vector3 inwards = (WorldManager.AllLandmarks.Single().transform.position - machine.transform.position).XZOnly().normalized;
        player.transform.position = machine.transform.position + inwards * 12f + Vector3.up;
        OnTheGround(boar, 10f, () => states.Contains("Runaway"));
        Assert.Equal(new[] { "Chase", "ChargeUp", "Charge", "Slide", "Stunned", "Runaway" }, states);
        Assert.Same(player, impaled);
        Assert.False(machine.attachPlayer.HasPlayerAttached);
        Assert.True(player.PersonController.enabled);
        Assert.True(OnTheGround(boar, 8f, () => machine.currentState.name == "Walk") > 3f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ABoarChargingAPlayerOnTheLaserTargetSlidesUnderHimOnTheGroundAndWalksOnAfterItsFlight()
    {
        AI_NetworkBehaviour_Boar boar = SpawnAtTheLandmark<AI_NetworkBehaviour_Boar>(AI_NetworkBehaviourType.Boar, 10f);
        AI_StateMachine_Boar machine = boar.boarSM;
        List<string> states = new List<string>();
        machine.OnEnterState += state => states.Add(state.name);

        // The player stands on the laser target, a 1 m box 4.5 m over the ground, too small to carry ground: the boar's charge
        // at him ends on the ground under him, where it slides and is stunned.
        Player.transform.position = WorldManager.AllLandmarks.Single().transform.Find("LaserTarget").position + Vector3.up * 1.5f;
        OnTheGround(boar, 15f, () => states.Contains("Stunned"));
        Assert.Equal(new[] { "Charge", "Slide", "Stunned" }, states.SkipWhile(state => state != "Charge"));

        // He steps away: it runs away and walks on.
        StepAway();
        states.Clear();
        OnTheGround(boar, 15f, () => machine.currentState.name == "Walk");
        Assert.Equal(new[] { "Runaway", "Walk" }, states);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ABoarFollowsAPlayerDownIntoTheCaveThroughItsMouthAndWalksOnAfterItsFlight()
    {
        AI_NetworkBehaviour_Boar boar = SpawnAtTheLandmark<AI_NetworkBehaviour_Boar>(AI_NetworkBehaviourType.Boar, 10f);
        AI_StateMachine_Boar machine = boar.boarSM;
        List<string> states = new List<string>();
        machine.OnEnterState += state => states.Add(state.name);
        Transform landmark = WorldManager.AllLandmarks.Single().transform;

        // The player walks into the cave's mouth and drops onto its floor: the boar follows him down by the mouth's link and
        // charges him there.
        Player.transform.position = landmark.TransformPoint(new Vector3(0f, 1.9f, 8f));
        Game.AimAt(() => landmark.TransformPoint(new Vector3(0f, 1.9f, 30f)));
        Game.Press(KeyCode.W, 1f);
        Until(() => states.Contains("Stunned") && landmark.InverseTransformPoint(boar.transform.position).y < -3f, 15f);

        // He steps away: it runs away, wherever it flees to, and walks on.
        StepAway();
        states.Clear();
        Until(() => machine.currentState.name == "Walk", 20f);
        Assert.Equal(new[] { "Runaway", "Walk" }, states.SkipWhile(state => state != "Runaway"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ACreatureAndItsStateMachineAreSavedAndRestoredWithTheWorld()
    {
        AI_NetworkBehaviour_Boar boar = Spawn<AI_NetworkBehaviour_Boar>(AI_NetworkBehaviourType.Boar, new Vector3(60f, 0f, 20f));
        string world = SaveAndLoad.CurrentGameFileName = "World with a boar";
        Damage(boar, 30f);
        Game.Seconds(0.5f);
        PauseMenu menu = ComponentManager<PauseMenu>.Value;
        Input.SetKey(KeyCode.Escape, true);
        Game.Frames(1);
        Input.ResetAll();
        (uint index, Vector3 position, string state) = (boar.ObjectIndex, boar.transform.position, boar.boarSM.currentState.name);
        menu.ExitToMainMenuButton();
        menu.Button_YesExit();
        menu.Button_Exit_WithSave();
        Game.Seconds(0.5f);
        Assert.True(boar == null);

        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        GameManager.IsInNewGame = false;
        SaveAndLoad.CurrentGameFileName = world;
        network.HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        Game.Frames(2);
        boar = NetworkIDManager.GetNetworkIDFromObjectIndex<AI_NetworkBehaviour>(index) as AI_NetworkBehaviour_Boar;
        Assert.NotNull(boar);
        Assert.Equal(position, boar.transform.position);
        Assert.Equal(70f, boar.networkEntity.stat_health.Value);
        Assert.Equal(state, boar.boarSM.currentState.name);
        Assert.Empty(Game.Errors);
    }

    /// <summary>The player stands still at the point (as on the ground) for the given time.</summary>
    private static void Stand(Network_Player player, Vector3 point, float seconds)
    {
        for (int i = 0; i < seconds / Engine.FrameTime; i++)
        {
            player.transform.position = point;
            Game.Frames(1);
        }
    }

    [Fact]
    public void TheBearBitesAStillPlayerAndLeapsAtOneWalkingAway()
    {
        AI_StateMachine machine = SpawnAtTheLandmark<AI_NetworkBehaviour>(AI_NetworkBehaviourType.Bear, 8f).GetComponent<AI_StateMachine>();
        Network_Player player = Player;
        float entered = 0f;
        machine.OnEnterState += state => entered = player.Stats.stat_health.Value;
        Vector3 point = player.transform.position;
        // The player swims off the island's edge, 5 m down: the bear chases him to the edge, on the ground.
        Vector3 outwards = (machine.transform.position - WorldManager.AllLandmarks.Single().transform.position).XZOnly().normalized;
        player.transform.position = machine.transform.position + outwards * 6f + Vector3.down * 5f;
        Assert.True(OnTheGround(machine, 3f) > 1f);
        Assert.Equal("Chase", machine.currentState.name);
        for (int i = 0; i < 5f / Engine.FrameTime && player.Stats.stat_health.Value > 90f; i++)
        {
            Stand(player, point, Engine.FrameTime);
        }
        Assert.Equal("Attack", machine.currentState.name);

        Vector3 aside = Vector3.Cross(point - machine.transform.position, Vector3.up);
        aside = new Vector3(aside.x, 0f, aside.z).normalized * 2.5f * Engine.FrameTime;
        for (int i = 0; i < 7f / Engine.FrameTime && !(machine.currentState.name == "JumpAttack" && player.Stats.stat_health.Value < entered - 10f); i++)
        {
            Stand(player, point += aside, Engine.FrameTime);
        }
        Assert.Equal("JumpAttack", machine.currentState.name);
        Assert.True(player.Stats.stat_health.Value < entered - 10f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheRatFromItsSpawnerWandersLeapsAtAPlayerOnlyOntoTheIslandsGroundEvenBeyondItsEdgeAndGivesNothingToE()
    {
        AI_NetworkBehaviour rat = SpawnAtTheLandmark<AI_NetworkBehaviour>(AI_NetworkBehaviourType.Rat, 16f);
        AI_StateMachine machine = rat.GetComponent<AI_StateMachine>();
        Network_Player player = Player;
        StepAway();
        Assert.InRange(OnTheGround(machine, 8f), 4f, 9f);
        Assert.Equal("Walk", machine.currentState.name);

        // The player stands 1.5 m beyond the island's edge by the rat's spawner, where the island's turned box holds him up,
        // as it walks towards him within its leap's reach: the rat leaps at him onto the edge, not off the ground, and bites him there.
        Transform island = WorldManager.AllLandmarks.Single().transform.Find("Ground");
        OnTheGround(machine, 30f, () => island.InverseTransformDirection(machine.movement.model.forward).z < -0.8f && island.InverseTransformPoint(machine.transform.position).z is > -19f and < -16.5f);
        Vector3 local = island.InverseTransformPoint(machine.transform.position);
        System.Func<Vector3, bool> overTheIsland = OverTheIsland();
        List<string> states = new List<string>();
        float landed = 0f;
        machine.OnEnterState += state =>
        {
            states.Add(state.name);
            landed = player.Stats.stat_health.Value;
        };
        void StandOffTheGroundNoMoreThanASecond(float z)
        {
            Vector3 point = island.TransformPoint(new Vector3(local.x, local.y, z)) + Vector3.up;
            states.Clear();
            float offTheGround = 0f;
            for (int i = 0; i < 3f / Engine.FrameTime; i++)
            {
                Stand(player, point, Engine.FrameTime);
                offTheGround = overTheIsland(machine.transform.position) ? 0f : offTheGround + Engine.FrameTime;
                Assert.True(offTheGround <= 1f, $"{machine.transform.position} is off the ground");
            }
            Assert.Equal(new[] { "Chase", "JumpAttack", "Attack" }, states);
            Assert.InRange(landed, 1f, 99f);
            Assert.True(player.Stats.stat_health.Value < landed);
        }
        StandOffTheGroundNoMoreThanASecond(-21.5f);
        Assert.InRange(island.InverseTransformPoint(machine.transform.position).z, -20.01f, -19f);

        // Out of the leap's reach of the ground, 4 m beyond, the rat leaps to his feet; once he stands still on the island,
        // it is back on the ground within a second and leaps at him again.
        Stand(player, island.TransformPoint(new Vector3(local.x, local.y, -24f)) + Vector3.up, 3f);
        Assert.InRange(machine.transform.position.DistanceXZ(player.FeetPosition), 0f, 1f);
        StandOffTheGroundNoMoreThanASecond(-15f);
        Assert.InRange(machine.transform.position.DistanceXZ(player.FeetPosition), 0f, 1f);

        // Left alone, it wanders on the ground again.
        StepAway();
        OnTheGround(machine, 10f, () => machine.currentState.name == "Walk");
        Assert.True(OnTheGround(machine, 5f) > 1f);

        HoldEAt(rat, 1.5f);
        Assert.True(rat != null);
        Assert.Equal(0, player.Inventory.GetItemCount("Raw_Meat"));
        Assert.Empty(Game.Errors);
    }

    /// <summary>The player lays raw meat on the lure before the mama bear's cave.</summary>
    private static void PlaceTheLure()
    {
        QuestInteractable lure = Object.FindObjectsOfType<QuestInteractable>().Single(quest => quest.name == "Lure");
        Player.Inventory.AddItem("Raw_Meat", 1);
        Player.transform.position = lure.transform.position + new Vector3(1.5f, 0.9f, 0f);
        Game.Use(lure);
    }

    [Fact]
    public void TheMamaBearGuardsItsCaveAndGoesForTheLure()
    {
        AI_StateMachine machine = SpawnAtTheLandmark<AI_NetworkBehaviour>(AI_NetworkBehaviourType.MamaBear, 20f, GameMode.Peaceful).GetComponent<AI_StateMachine>();
        Vector3 cave = ObjectManager.GetObjectOfInterest(ObjectOfInterestType.MamaBear_Cave).position;
        Until(() => machine.currentState.name == "GuardCave", 10f);
        Assert.InRange(Vector3.Distance(machine.transform.position, cave), 0f, 2f);

        PlaceTheLure();
        Assert.Equal("MoveToPoint", machine.currentState.name);
        Until(() => machine.currentState.name == "EatLure", 10f);
        Assert.InRange(Vector3.Distance(machine.transform.position, ObjectManager.GetObjectOfInterest(ObjectOfInterestType.MamaBear_Lure).position), 0f, 2f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AMamaBearShotDeadAfterTheLureGivesUpHerChaseAndIsNotBackWhenThePlayerWalksIntoHerCaveAgainNorAfterALoad()
    {
        AI_NetworkBehaviour bear = SpawnAtTheLandmark<AI_NetworkBehaviour>(AI_NetworkBehaviourType.MamaBear, 22f, GameMode.Peaceful);
        AI_StateMachine machine = bear.GetComponent<AI_StateMachine>();
        Vector3 spot = Player.transform.position;
        Until(() => machine.currentState.name == "GuardCave", 10f);
        PlaceTheLure();
        Until(() => machine.currentState.name == "EatLure", 10f);

        // Shot from 22 m off her spawn, beyond her chase's reach once the lure is placed, she never gets to attack the player.
        List<string> states = new List<string>();
        machine.OnEnterState += state => states.Add(state.name);
        Player.transform.position = spot;
        ShootDead(bear, 60);
        Assert.True(bear.networkEntity.IsDead);
        Assert.DoesNotContain("Attack", states);

        // The player walks from the island into her cave, over the spot where she appeared, now and after a save and a load.
        void WalkIntoHerCave()
        {
            Transform landmark = WorldManager.AllLandmarks.Single().transform;
            Player.transform.position = landmark.TransformPoint(new Vector3(0f, 1.9f, 16f));
            Game.AimAt(() => landmark.TransformPoint(new Vector3(0f, 1.9f, 40f)));
            Game.Press(KeyCode.W, 4f);
            Assert.DoesNotContain(Object.FindObjectsOfType<AI_NetworkBehaviour>(), a => a.behaviourType == AI_NetworkBehaviourType.MamaBear && !a.networkEntity.IsDead);
        }
        WalkIntoHerCave();
        SaveAndLoad.CurrentGameFileName = "World without the mama bear";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        Game.Reload();
        Game.Seconds(1f);
        WalkIntoHerCave();
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheSharkCirclesBitesTheRaftAndGoesForTheBait()
    {
        Game.Load(Scenes.MainScene, 1);
        AI_StateMachine_Shark machine = Object.FindObjectOfType<AI_StateMachine_Shark>();
        Vector3 start = machine.transform.position;
        Assert.InRange(start.DistanceXZ(ComponentManager<Raft>.Value.transform.position), 39.9f, 40.1f);
        float swum = 0f;
        for (int i = 0; i < 3f / Engine.FrameTime; i++)
        {
            Vector3 position = machine.transform.position;
            Game.Frames(1);
            swum += Vector3.Distance(position, machine.transform.position);
            Assert.InRange(Vector3.Distance(start, machine.transform.position), 0f, 16f);
        }
        Assert.Equal("Circle", machine.currentState.name);
        Assert.True(swum > 6f);

        float waited = 3f;
        for (; waited < 95f && machine.currentState != machine.biteRaftState; waited += Engine.FrameTime)
        {
            Game.Frames(1);
        }
        Assert.InRange(waited, 45f, 90.1f);
        Block target = machine.biteRaftState.currentTargetBlock;
        Assert.Equal("Foundation", target.buildableItem.UniqueName);
        for (int i = 0; i < 60f / Engine.FrameTime && !machine.biteRaftState.isBitingRaft; i++)
        {
            Game.Frames(1);
        }
        Game.Seconds(3f);
        Assert.True(machine.biteRaftState.isBitingRaft);
        Assert.Same(GameManager.Singleton.lockedPivot, machine.transform.parent);
        Assert.True(target.Health < target.MaxHealth);

        Network_Player player = Player;
        player.Inventory.AddItem("SharkBait", 1);
        Input.SetKey(KeyCode.Alpha2, true);
        Game.Frames(1);
        Input.ResetAll();
        Game.Frames(1);
        SharkBait bait = player.SharkBaitThrower.currentSharkBait;
        Assert.Same(player.rightHandParent, bait.transform.parent);
        Input.SetKey(KeyCode.Mouse0, true);
        Game.Frames(1);
        Input.ResetAll();
        Assert.Equal(0, player.Inventory.GetItemCount("SharkBait"));
        Assert.Single(BlockCreator.GetPlacedBlocks(), block => block == bait);
        Game.Seconds(1f);
        Assert.Equal(0f, bait.transform.position.y);
        Assert.Same(bait, machine.biteBaitState.currentTargetBlock);
        Assert.Same(machine.biteBaitState, machine.currentState);
        Game.Seconds(10f);
        Assert.True(bait == null);
        Assert.NotSame(machine.biteBaitState, machine.currentState);

        // Back at the raft, she bites on from the foundation's health, not from a whole one.
        float bitten = target.Health;
        for (waited = 0f; waited < 150f && !machine.biteRaftState.isBitingRaft; waited += Engine.FrameTime)
        {
            Game.Frames(1);
        }
        Assert.Same(target, machine.biteRaftState.currentTargetBlock);
        Game.Seconds(2.6f);
        Assert.Equal(bitten - 10f, target.Health);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheButlerBotIsKnockedDownAndRevives()
    {
        AI_NetworkBehaviour_ButlerBot bot = Spawn<AI_NetworkBehaviour_ButlerBot>(AI_NetworkBehaviourType.ButlerBot, new Vector3(60f, 0f, 0f));
        AI_StateMachine_Animal machine = bot.GetComponent<AI_StateMachine_Animal>();
        Damage(bot, 60f);
        Assert.Equal("Dead", machine.currentState.name);
        Assert.True(bot.networkEntity.IsDead);
        Assert.True(machine.transform.Find("Screen_Stunned").gameObject.activeSelf);
        Assert.True(machine.transform.Find("PickupCollider").gameObject.activeSelf);
        Game.Seconds(5.5f);
        Assert.Equal("Revive", machine.currentState.name);
        Game.Seconds(5.5f);
        Assert.Equal("Walk", machine.currentState.name);
        Assert.False(machine.transform.Find("PickupCollider").gameObject.activeSelf);
        Assert.Equal(50f, bot.networkEntity.stat_health.Value);

        Damage(bot, 60f);
        uint index = bot.ObjectIndex;
        SaveAndLoad.CurrentGameFileName = "World with a knocked down butler bot";
        ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        Game.Reload();
        Game.Frames(2);
        bot = NetworkIDManager.GetNetworkIDFromObjectIndex<AI_NetworkBehaviour>(index) as AI_NetworkBehaviour_ButlerBot;
        Assert.Equal("Dead", bot.GetComponent<AI_StateMachine_Animal>().currentState.name);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ThePufferFishChasesASwimmerAndExplodesIntoAPoisonCloud()
    {
        AI_StateMachine_PufferFish machine = Spawn<AI_NetworkBehaviour>(AI_NetworkBehaviourType.PufferFish, new Vector3(50f, -3f, 0f)).GetComponent<AI_StateMachine_PufferFish>();
        Network_Player player = Player;
        player.transform.SetParent(null);
        player.transform.position = machine.transform.position - new Vector3(10f, 0f, 0f);
        List<string> states = new List<string>();
        machine.OnEnterState += state => states.Add(state.name);
        float health = player.Stats.stat_health.Value;
        Game.Seconds(5f);
        Assert.Equal(new[] { "Chase", "Explode" }, states);
        Assert.True(machine == null);
        Assert.InRange(player.Stats.stat_health.Value, health - 11f, health - 8f);
        Assert.NotNull(Object.FindObjectOfType<PufferFishParticleCloud>());
        health = player.Stats.stat_health.Value;
        Game.Seconds(3f);
        Assert.True(player.Stats.stat_health.Value < health);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheStoneBirdGrabsAStoneAndDropsItOnThePlayer()
    {
        AI_StateMachine_StoneBird machine = Spawn<AI_NetworkBehaviour_StoneBird>(AI_NetworkBehaviourType.StoneBird, new Vector3(30f, 15f, 0f)).stateMachineStoneBird;
        Network_Player player = Player;
        Game.Seconds(3.5f);
        Assert.Same(machine.dropStoneState, machine.currentState);
        Assert.True(machine.dropStoneState.HasStone);
        Assert.Same(player, machine.target);
        Vector3 dropAt = Vector3.zero;
        machine.OnEnterState += state => dropAt = player.transform.position;
        Game.Seconds(8f);
        Assert.Equal("GrabStone", machine.currentState.name);
        Assert.False(machine.dropStoneState.HasStone);
        Rigidbody stone = Object.FindObjectsOfType<Rigidbody>().First(body => body.name.StartsWith("Stone"));
        Assert.InRange(stone.transform.position.DistanceXZ(dropAt), 0f, 2.5f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheBeeSwarmStingsThePlayerNearItAndScattersWhenKilled()
    {
        AI_NetworkBehaviour_BugSwarm swarm = Spawn<AI_NetworkBehaviour_BugSwarm>(AI_NetworkBehaviourType.BugSwarm_Bee, new Vector3(2f, 1f, 0f));
        Network_Player player = Player;
        Vector3 point = player.transform.position;
        float health = player.Stats.stat_health.Value;
        Stand(player, point, 6.5f);
        Assert.InRange(player.Stats.stat_health.Value, health - 5.2f, health - 3.5f);
        health = player.Stats.stat_health.Value;
        Stand(player, point + new Vector3(0f, 0f, 20f), 4.5f);
        Assert.True(player.Stats.stat_health.Value >= health);

        Transform particles = swarm.GetComponent<AI_StateMachine_BugSwarm>().particleController.particleParent;
        Damage(swarm, 20f);
        Assert.Null(particles.parent);
        Assert.True(particles.GetComponentInChildren<ParticleSystem>().isPlaying);
        Game.Seconds(2.5f);
        Assert.True(particles == null);
        Assert.Empty(Game.Errors);
    }

    /// <summary>Steps to the middle of the raft, builds the block (its materials given) on the deck below the local position and steps away.</summary>
    private static T Place<T>(string item, Vector3 localPosition) where T : Component
    {
        Game.GiveMaterials(Player, item);
        Transform pivot = GameManager.Singleton.lockedPivot;
        Player.transform.position = pivot.TransformPoint(new Vector3(0.75f, 1f, 0.75f));
        Assert.True(Physics.Raycast(pivot.TransformPoint(localPosition), Vector3.down, out RaycastHit hit, 10f, LayerMasks.MASK_Block));
        T placed = Game.Build(Player, item, pivot.InverseTransformPoint(hit.point)).GetComponentInChildren<T>();
        StepAway();
        return placed;
    }

    /// <summary>Steps to the corner of the raft, out of the seagull's way.</summary>
    private static void StepAway()
    {
        Player.transform.position = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(-0.6f, 1f, -0.6f));
    }

    /// <summary>Plants a seed in the slot as the player does, then steps away.</summary>
    private static void Plant(PlantationSlot slot, string seed = "Seed_Potato")
    {
        Network_Player player = Player;
        Game.Hold(player, seed);
        Game.Use(slot);
        StepAway();
    }

    /// <summary>Runs frames until the condition holds, for at most the given time.</summary>
    private static void Until(System.Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / Engine.FrameTime && !condition(); i++)
        {
            Game.Frames(1);
        }
        Assert.True(condition());
    }

    private static void Until(Seagull seagull, SeagullState state, float seconds)
    {
        Until(() => seagull.currentState == state, seconds);
    }

    [Fact]
    public void TheSeagullRaidsCropsNestsAndScarecrowsTillTheyWearDown()
    {
        Game.Load(Scenes.MainScene);
        Game.Seconds(1f);
        Seagull seagull = Object.FindObjectOfType<Seagull>();
        PlantationSlot slot = Place<Cropplot>("Cropplot", new Vector3(1.5f, 0.6f, 0f)).plantationSlots[0];
        Plant(slot);
        Assert.True(slot.busy);
        Until(seagull, SeagullState.Dive, 15f);
        Assert.NotNull(seagull.targetCropplot);
        Until(seagull, SeagullState.Peck, 10f);
        Assert.Equal(SeagullParentEnum.LockedPivot, seagull.GetParent());
        Until(seagull, SeagullState.Hover, 3f);
        Assert.False(slot.busy);

        BirdsNest nest = Place<BirdsNest>("Birdsnest", new Vector3(0f, 0.6f, 1.5f));
        Until(seagull, SeagullState.Ruva, 15f);
        Assert.True(nest.Occuppied);
        Until(seagull, SeagullState.Hover, 6f);
        Assert.Contains(nest.eggs, egg => egg.activeSelf);
        Assert.True(nest.feathers[0].activeSelf);

        Plant(slot);
        Scarecrow scarecrow = Place<Scarecrow>("Scarecrow", new Vector3(1.5f, 0.6f, 1.5f));
        Until(seagull, SeagullState.Peck, 20f);
        Assert.Same(scarecrow, seagull.targetScarecrow);
        Until(seagull, SeagullState.Hover, 3f);
        Assert.Equal(2, scarecrow.Health);
        Assert.True(slot.busy);
        Until(() => scarecrow.Destroyed, 60f);
        Assert.Null(scarecrow.GetComponent<Block>().itemToReturnOnDestroy);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AKilledChickenGoesLimpAndCanNoLongerBeCarried()
    {
        AI_NetworkBehaviour_Chicken chicken = SpawnAtTheLandmark<AI_NetworkBehaviour_Chicken>(AI_NetworkBehaviourType.Chicken, 0f);
        AI_StateMachine_Domestic machine = chicken.GetComponent<AI_StateMachine_Domestic>();
        chicken.captureScript.IsCaptured = true;
        Damage(chicken, 20f);
        Assert.Same(machine.deadState, machine.currentState);
        Assert.False(machine.transform.Find("Ragdoll").GetComponent<Rigidbody>().isKinematic);
        Assert.False(chicken.captureScript.IsCapturable);
        Player.transform.position = chicken.transform.position + new Vector3(1.5f, 1f, 0f);
        Game.Use(chicken.carryScript);
        Game.Frames(2);
        Assert.NotSame(Player.rightHandParent, chicken.transform.parent);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheChickenStopsNowAndThenOnItsWalk()
    {
        AI_StateMachine machine = SpawnAtTheLandmark<AI_NetworkBehaviour>(AI_NetworkBehaviourType.Chicken, 6f).GetComponent<AI_StateMachine>();
        Until(() => machine.currentState.name == "Wait", 30f);
        Vector3 stop = machine.transform.position;
        Until(() => machine.currentState.name == "Walk", 5f);
        Assert.InRange(Vector3.Distance(machine.transform.position, stop), 0f, 0.1f);
        Game.Seconds(1f);
        Assert.True(Vector3.Distance(machine.transform.position, stop) > 0.3f);
        Assert.Empty(Game.Errors);
    }

    [Theory]
    [InlineData(GameMode.Normal)]
    [InlineData(GameMode.Peaceful)]
    [InlineData(GameMode.Creative)]
    public void AChickenIsCapturedCarriedTamedRenamedPutDownGrowsHungryAndLaysEggs(GameMode mode)
    {
        AI_NetworkBehaviour_Chicken chicken = SpawnAtTheLandmark<AI_NetworkBehaviour_Chicken>(AI_NetworkBehaviourType.Chicken, 0f, mode);
        Random.InitState(9);
        Network_Player player = Player;
        AI_StateMachine_Domestic machine = chicken.GetComponent<AI_StateMachine_Domestic>();
        Assert.False(chicken.IsTamed);
        chicken.captureScript.IsCaptured = true;
        Assert.Equal("Captured", machine.currentState.name);
        player.transform.position = chicken.transform.position + new Vector3(1.5f, 1f, 0f);
        Game.Use(chicken.carryScript);
        player.transform.position = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(0.75f, 1.1f, 0.75f));
        Game.Seconds(0.5f);
        Assert.Same(player.rightHandParent, chicken.transform.parent);
        Assert.Equal("Carried", machine.currentState.name);
        Assert.True(chicken.IsTamed);

        Input.SetKey(KeyCode.T, true);
        Game.Frames(1);
        Input.ResetAll();
        Assert.Equal(MenuType.TextWriter, CanvasHelper.ActiveMenu);
        GameObject.Find("TextWriterInput").GetComponent<UnityEngine.UI.InputField>().text = "Henny";
        Game.Press(KeyCode.Return);
        Assert.False(ChatTextFieldController.IsChatWindowSelected);
        Assert.Equal("Henny", chicken.nameTag.GetText());
        Interact();
        Assert.Same(GameManager.Singleton.lockedPivot, chicken.transform.parent);
        Assert.Equal(DomesticStateType.Raft, chicken.DomesticState);
        Assert.Equal("Walk", machine.currentState.name);

        Until(() => machine.currentState.name == "LayEgg", 8f);
        Until(() => GameManager.Singleton.lockedPivot.GetComponentsInChildren<PickupItem_Networked>().Any(item => item.name.StartsWith("Egg")), 1f);
        PickupItem_Networked egg = GameManager.Singleton.lockedPivot.GetComponentsInChildren<PickupItem_Networked>().Single(item => item.name.StartsWith("Egg"));
        Assert.Same(egg, NetworkIDManager.GetNetworkIDFromObjectIndex<PickupItem_Networked>(egg.ObjectIndex));
        Until(() => chicken.IsStarving, 4f);
        Until(() => machine.currentState.name == "Hungry", 1f);
        Game.Seconds(1f);
        Assert.Equal("Walk", machine.currentState.name);
        PlantationSlot slot = Place<Cropplot>("Cropplot", new Vector3(1.5f, 0.6f, 0f)).plantationSlots[0];
        chicken.transform.position = slot.transform.position + new Vector3(2f, 0f, 0f);
        Plant(slot, "Seed_Grass");
        player.transform.position = slot.transform.position + Vector3.up;
        slot.cropplot.Water();
        List<string> states = new List<string>();
        machine.OnEnterState += state => states.Add(state.name);
        for (int i = 0; i < 10f / Engine.FrameTime && !(slot.plant.FullyGrown() && machine.currentState.name == "Hungry"); i++)
        {
            chicken.transform.position = slot.transform.position + new Vector3(2f, 0f, 0f);
            Game.Frames(1);
        }
        Until(() => !slot.busy, 15f);
        Assert.Equal(new[] { "Hungry", "Eat", "Walk" }, states.TakeLast(3));
        Assert.InRange(chicken.transform.position.DistanceXZ(slot.transform.position), 0f, 2f);
        Assert.False(chicken.IsStarving);

        Place<PlaceableAnimalEntity>("Placeable_Chicken", new Vector3(0f, 0.6f, 1.5f));
        Game.Seconds(1.5f);
        Assert.DoesNotContain(BlockCreator.GetPlacedBlocks(), block => block is PlaceableAnimalEntity);
        AI_NetworkBehaviour_Chicken placed = Object.FindObjectsOfType<AI_NetworkBehaviour_Chicken>().Single(animal => animal != chicken);
        Assert.True(placed.IsTamed);
        Assert.Equal(DomesticStateType.Raft, placed.DomesticState);
        Assert.Empty(Game.Errors);
    }

    private static void Interact()
    {
        Game.Press(KeyCode.E);
        Game.Seconds(0.5f);
    }

    [Fact]
    public void ACarriedNetworkedItemIsDropped()
    {
        Game.Load(Scenes.MainScene);
        Game.Seconds(1f);
        Network_Player player = Player;
        Carry_Item item = Object.FindObjectOfType<Carry_Item>();
        Assert.Same(item, NetworkIDManager.GetNetworkIDFromObjectIndex<Carry_Item>(9001u));
        player.transform.position = GameManager.Singleton.lockedPivot.TransformPoint(new Vector3(2f, 1f, -0.5f));
        Game.Use(item.carryScript);
        Game.Seconds(0.5f);
        Assert.Same(player.rightHandParent, item.transform.parent);
        Assert.Same(item.carryScript, player.CarryingComponent.CarriedObject);
        Assert.True(item.GetComponent<Rigidbody>().isKinematic);
        Assert.False(item.GetComponent<Collider>().enabled);

        Input.SetAxis("Mouse Y", 100f);
        Game.Frames(1);
        Input.SetAxis("Mouse Y", 0f);
        Game.Seconds(0.5f);
        Interact();
        Assert.Null(player.CarryingComponent.CarriedObject);
        Assert.Null(item.transform.parent);
        Assert.False(item.GetComponent<Rigidbody>().isKinematic);
        Assert.True(item.GetComponent<Collider>().enabled);
        Assert.Empty(Game.Errors);
    }
}
