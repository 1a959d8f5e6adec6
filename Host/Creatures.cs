using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
    private static AI_NetworkBehaviour[] creaturePrefabs;
    private static SharkBait sharkBaitPrefab;

    static partial void MainSceneCreatures(Raft raft)
    {
        GameObject go = new GameObject("Entities");
        go.AddComponent<Network_Host_Entities>().Set("sceneObjectIndex", 9000u).Set("aiPrefabs", creaturePrefabs ??= new AI_NetworkBehaviour[] { BoarPrefab(), BearPrefab(), RatPrefab(), MamaBearPrefab(), SharkPrefab(), ButlerBotPrefab(), PufferFishPrefab(), StoneBirdPrefab(), BeeSwarmPrefab(), ChickenPrefab() });
        go.AddComponent<ObjectManager>();
        CanvasHelper helper = Object.FindObjectOfType<CanvasHelper>();
        helper.Set("loadCircle", Add<UnityEngine.UI.Image>(helper.transform, "LoadCircle"));
        helper.Set("loadCircleAnimator", Add<Animator>(helper.transform, "LoadCircleAnimator")).Set("aimCircleAnimator", Add<Animator>(helper.transform, "AimCircleAnimator"));
        CarryItem(raft.transform.Find("LockedPivot"));
        PickupItem egg = PickupPrefab("Egg");
        egg.itemInstance = new ItemInstance(Item("Egg"), 1, Item("Egg").MaxUses, "");
        go.GetComponent<ObjectManager>().Object_Chicken = new ObjectManager.ChickenObjects { eggPrefab = egg.networkID };
        Seagull(raft);
        ParticleManager particles = go.AddComponent<ParticleManager>();
        particles.Set("particleSystems", new[] { "Blood_Spear", "Particle_DamageDeflect", "Particle_ProjectileHit", "PufferFish_Explode", "WaterSplash_Player", "WaterSplash_Hook" }.Select(n => Add<ParticleSystem>(particles.transform, n)).ToArray());
    }

    private static T State<T>(Transform states, string name, params (string field, object value)[] fields) where T : AI_State
    {
        T state = Add<T>(states, name);
        foreach ((string field, object value) in fields)
        {
            state.Set(field, value);
        }
        return state;
    }

    /// <summary>The parts every animal has: its network behaviour, entity with health, movement, animator, states, the body
    /// that weapons hit (on the Ragdoll layer) and the collider by which it is butchered (yielding the given item), which
    /// the game enables once it is dead.</summary>
    private static (T network, S machine, Transform states) Animal<T, S>(string name, AI_NetworkBehaviourType type, float health, string meat)
        where T : AI_NetworkBehaviour_Animal where S : AI_StateMachine_Animal
    {
        GameObject root = Engine.CreatePrefab(name);
        Transform states = Child(root.transform, "States").transform;
        Transform model = Child(root.transform, "Model").transform;
        Stat_Health stat = Add<Stat_Health>(root.transform, "Health").Set("maxValue", health).Set("startValue", health);
        root.AddComponent<BoxCollider>().enabled = false;
        BoxCollider body = Add<BoxCollider>(root.transform, "Body");
        body.center = new Vector3(0f, 0.5f, 0f);
        body.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
        AI_Movement movement = root.AddComponent<AI_Movement>();
        movement.agent = root.AddComponent<NavMeshAgent>();
        movement.model = model;
        AnimatorController anim = root.AddComponent<AnimatorController>();
        anim.animator = root.AddComponent<Animator>();
        Network_Entity entity = root.AddComponent<Network_Entity>();
        entity.entityType = EntityType.Enemy;
        entity.stat_health = stat;
        root.AddComponent<Network_Entity_Redirect>().entity = entity;
        YieldHandler yield = root.AddComponent<YieldHandler>();
        yield.Set("yieldAsset", new[] { new Cost { item = Resources.Load<Item_Base>("IItems/" + meat) }, new Cost { item = Resources.Load<Item_Base>("IItems/" + meat) } });
        root.AddComponent<RaycastInteractable>();
        PickupItem pickup = root.AddComponent<PickupItem>();
        pickup.yieldHandler = yield;
        pickup.networkID = root.AddComponent<PickupItem_Networked>();
        pickup.networkID.spawnType = ObjectSpawnType.NetworkBehaviour;
        PickupChanneling channeling = root.AddComponent<PickupChanneling>();
        channeling.pickupItem = pickup;
        channeling.Set("collectLastYieldFromPickupScript", true);
        S machine = root.AddComponent<S>();
        machine.movement = movement;
        machine.animController = anim;
        machine.pickupItem = pickup;
        machine.eventRef_footStep = root.AddComponent<StudioEventEmitter>();
        machine.deadState = State<AI_State_Dead>(states, "Dead");
        T network = root.AddComponent<T>();
        network.behaviourType = type;
        network.networkEntity = entity;
        network.pickupItemChanneling = channeling;
        machine.networkBehaviour = network;
        return (network, machine, states);
    }

    private static AI_NetworkBehaviour_Boar BoarPrefab()
    {
        (AI_NetworkBehaviour_Boar boar, AI_StateMachine_Boar machine, Transform states) = Animal<AI_NetworkBehaviour_Boar, AI_StateMachine_Boar>("Boar", AI_NetworkBehaviourType.Boar, 100f, "Raw_Meat");
        boar.boarSM = machine;
        machine.attachPlayer = machine.gameObject.AddComponent<AttachPlayer>();
        machine.attachPlayer.firstPersonParent = machine.movement.model;
        DamageBox horn = Add<DamageBox>(machine.movement.model, "Horn");
        BoxCollider hornCollider = horn.gameObject.AddComponent<BoxCollider>();
        hornCollider.isTrigger = true;
        hornCollider.center = new Vector3(0f, 0f, 1f);
        horn.Set("colliders", new Collider[] { hornCollider }).Set("damage", 10);
        var walk = State<AI_State_Boar_Circulate_Walk>(states, "Walk", ("playerDistance", 15f), ("circulationRadius", 10f), ("pointDistance", 1f), ("targetMovementSpeed", 2f), ("movementType", MovementType.NavmeshAgent));
        var chase = State<AI_State_Boar_Chase>(states, "Chase", ("inRangeDistance", 10f), ("detectPlayerDistance", 25f), ("lostTargetState", walk));
        var chargeUp = State<AI_State_Boar_ChargeUp>(states, "ChargeUp", ("movement", machine.movement), ("chargeUpTime", 1f));
        var charge = State<AI_State_Boar_ChargeTowards>(states, "Charge", ("hornDamageBox", horn), ("chargeInterruptedState", walk), ("minChargeDistance", 12f), ("maxChargeDistance", 14f), ("distanceToPointStartSliding", 3f), ("keepChargingWhileCloseToTarget", true));
        var slide = State<AI_State_Boar_Slide>(states, "Slide", ("slideEmitter", machine.eventRef_footStep), ("slideMovementSpeed", 10f));
        var stunned = State<AI_State_Stunned>(states, "Stunned");
        var runaway = State<AI_State_Runaway>(states, "Runaway", ("reachTargetState", walk));
        walk.Set("nextState", chase).Set("damageTakenState", chase).Set("runAwayState", runaway);
        chase.Set("chargeChannelState", chargeUp).Set("runAwayState", runaway).Set("inRangeState", chargeUp);
        chargeUp.Set("chargeDoneState", charge);
        charge.Set("chargeDoneState", stunned).Set("boarSlideState", slide);
        slide.stunState = stunned;
        slide.boarRunState = runaway;
        stunned.Set("unStunnedState", runaway);
        machine.damageTakenState = runaway;
        machine.defaultState = walk;
        machine.Set("startState", walk);
        return boar;
    }

    /// <summary>A beast that wanders, chases the player, bites in melee and jumps after a player that steps away.</summary>
    private static (T network, S machine) MeleePrefab<T, S, C, A>(string name, AI_NetworkBehaviourType type, float health, float reach, float damage)
        where T : AI_NetworkBehaviour_Animal where S : AI_StateMachine_Animal where C : AI_State_Chase where A : AI_State_MeleeAttack
    {
        (T network, S machine, Transform states) = Animal<T, S>(name, type, health, "Raw_Meat");
        var walk = State<AI_State_CirculateSpawn>(states, "Walk", ("playerDistance", 10f), ("circulationRadius", 5f), ("pointDistance", 0.5f), ("movementType", MovementType.NavmeshAgent));
        var chase = State<C>(states, "Chase", ("inRangeDistance", reach), ("lostTargetState", walk));
        var attack = State<A>(states, "Attack", ("startAttackRange", reach + 2f), ("effectiveAttackRange", reach + 2.5f), ("abortAttackRange", reach + 2f), ("attackAngle", 0f), ("attackDamage", damage), ("noTargetState", walk), ("animatorController", machine.animController));
        var jump = State<AI_State_Jump>(states, "Jump", ("length", 4f), ("jumpTime", 1f), ("movementType", MovementType.Translate_Simple), ("heightCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))), ("timeCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("nextState", chase));
        walk.Set("nextState", chase);
        chase.Set("inRangeState", attack);
        attack.Set("outOfRangeState", jump);
        machine.damageTakenState = chase;
        machine.Set("startState", walk);
        return (network, machine);
    }

    /// <summary>Gives the beast the game's jump attack in place of the plain jump: it leaps at the player when the event
    /// of its JumpAttack animation comes, hurting him with the damage box it carries; a player too close is bitten.</summary>
    private static (AI_State_Chase chase, AI_State_MeleeAttack attack, J jump) JumpAttack<J>(AI_StateMachine_Animal machine, float range, float reach, float damage) where J : AI_State_MeleeAttack_Jump
    {
        Transform states = machine.transform.Find("States");
        Object.DestroyImmediate(states.Find("Jump").gameObject);
        var chase = states.Find("Chase").GetComponent<AI_State_Chase>();
        var attack = states.Find("Attack").GetComponent<AI_State_MeleeAttack>().Set("outOfRangeState", chase);
        DamageBox box = Add<DamageBox>(machine.movement.model, "JumpDamage");
        BoxCollider boxCollider = box.gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;
        boxCollider.enabled = false;
        boxCollider.size = new Vector3(1f, 1f, reach);
        boxCollider.center = new Vector3(0f, 0.5f, reach / 2f);
        box.Set("colliders", new Collider[] { boxCollider });
        var jump = State<J>(states, "JumpAttack", ("startAttackRange", range), ("effectiveAttackRange", range), ("abortAttackRange", range + 2f), ("attackAngle", 0f), ("attackDamage", damage),
            ("noTargetState", states.Find("Walk").GetComponent<AI_State>()), ("outOfRangeState", chase), ("animatorController", machine.animController), ("attackAnimationParameter", "JumpAttack"),
            ("damageBox", box), ("toCloseToJumpState", attack), ("minJumpDistance", 2f));
        jump.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        Animator animator = machine.animController.animator;
        animator.AddTransition("JumpAttack", 0, ("JumpAttack", true));
        animator.gameObject.AddComponent<AnimationEventCaller>().Set("anim", animator).Set("connections", new System.Collections.Generic.List<AnimationConnection>
        {
            new AnimationConnection { layerName = "Base Layer", stateName = "JumpAttack", timeOfEvent = 0.3f, functionName = "AnimationEvent", functionParameter = "JumpAttack", objectReciever = animator.gameObject }
        });
        return (chase, attack, jump);
    }

    /// <summary>The bear: in reach it bites a player standing still and leaps at one moving away.</summary>
    private static AI_NetworkBehaviour_Bear BearPrefab()
    {
        (AI_NetworkBehaviour_Bear bear, AI_StateMachine_Bear machine) = MeleePrefab<AI_NetworkBehaviour_Bear, AI_StateMachine_Bear, AI_State_Chase, AI_State_Bear_MeleeAttack>("Bear", AI_NetworkBehaviourType.Bear, 200f, 3f, 20f);
        (AI_State_Chase chase, AI_State_MeleeAttack attack, AI_State_Bear_MeleeAttack_Jump jump) = JumpAttack<AI_State_Bear_MeleeAttack_Jump>(machine, 8f, 3f, 20f);
        MovementDeltaTracker tracker = machine.gameObject.AddComponent<MovementDeltaTracker>();
        tracker.trackedTransform = machine.transform;
        AI_State_Bear_Decide_AttackState decide = State<AI_State_Bear_Decide_AttackState>(machine.transform.Find("States"), "Decide", ("deltaTracker", tracker));
        decide.jumpAttack = jump;
        decide.randomizeAttackState = attack;
        chase.Set("inRangeState", decide);
        return bear;
    }

    private static AI_NetworkBehaviour_Animal RatPrefab()
    {
        (AI_NetworkBehaviour_Animal rat, AI_StateMachine_Rat machine) = MeleePrefab<AI_NetworkBehaviour_Animal, AI_StateMachine_Rat, AI_State_Chase, AI_State_Rat_MeleeAttack>("Rat", AI_NetworkBehaviourType.Rat, 30f, 1.5f, 5f);
        (AI_State_Chase chase, _, AI_State_Rat_MeleeAttack_Jump jump) = JumpAttack<AI_State_Rat_MeleeAttack_Jump>(machine, 6f, 1.5f, 5f);
        chase.Set("inRangeDistance", 5f).Set("inRangeState", jump);
        machine.landJumpParticles = Add<ParticleSystem>(machine.transform, "LandJump");
        machine.takeDamageParticles = Add<ParticleSystem>(machine.transform, "TakeDamage");
        return rat;
    }

    private static ObjectManager.ObjectOfInterest Interest(Transform parent, ObjectOfInterestType type, Vector3 localPosition)
    {
        Transform point = Child(parent, type.ToString()).transform;
        point.localPosition = localPosition;
        Add<ParticleSystem>(point, "Particles");
        return new ObjectManager.ObjectOfInterest { type = type, transform = point };
    }

    private static AI_NetworkBehaviour MamaBearPrefab()
    {
        (AI_NetworkBehaviour_Bear bear, AI_StateMachine_MamaBear machine) = MeleePrefab<AI_NetworkBehaviour_Bear, AI_StateMachine_MamaBear, AI_State_Chase_MamaBear, AI_State_Bear_MeleeAttack>("MamaBear", AI_NetworkBehaviourType.MamaBear, 400f, 3f, 30f);
        Transform states = machine.transform.Find("States");
        var moveTo = State<AI_State_MoveToPoint_MamaBear>(states, "MoveToPoint", ("movementSpeed", 4f), ("reachPointDistance", 2f), ("movementType", MovementType.NavmeshAgent),
            ("reachCaveState", State<AI_State_MamaBear_GuardCave>(states, "GuardCave")), ("reachLureState", State<AI_State_MamaBear_EatLure>(states, "EatLure")));
        machine.Set("moveToPointState", moveTo).Set("startState", moveTo);
        return bear;
    }

    /// <summary>The spot before the mama bear's cave where a player lays raw meat: it finishes the lure quest, which draws her to it.</summary>
    private static void MamaBearLure(Transform cave)
    {
        QuestInteractable lure = QuestObject(cave, "Lure", new Vector3(0f, 1f, -10f), new QuestEventBase.InteractRequirementItem { inventoryItem = Item("Raw_Meat") });
        lure.Set("questToFinishAtMaxState", QuestType.MamaBearLurePlaced);
        lure.gameObject.AddComponent<BoxCollider>();
    }

    private static AI_NetworkBehaviour SharkPrefab()
    {
        (AI_NetworkBehavior_Shark shark, AI_StateMachine_Shark machine, Transform states) = Animal<AI_NetworkBehavior_Shark, AI_StateMachine_Shark>("Shark", AI_NetworkBehaviourType.Shark, 200f, "Raw_Meat");
        shark.stateMachineShark = machine;
        var circle = State<AI_State_CirculateSpawn_Water>(states, "Circle", ("circulationRadius", 15f), ("pointDistance", 2f), ("targetMovementSpeed", 4f), ("minYPoint", -3f), ("maxYPoint", -1.5f), ("movementType", MovementType.Translate_Simple));
        machine.biteRaftState = State<AI_State_Attack_Block_Shark>(states, "BiteRaft", ("attackDoneState", circle), ("attackBlockDamage", 10));
        machine.biteBaitState = State<AI_State_Attack_Block_Shark>(states, "BiteBait", ("attackDoneState", circle), ("attackSharkBait", true));
        machine.Set("startState", circle);
        machine.damageTakenState = circle;
        return shark;
    }

    private static AI_NetworkBehaviour ButlerBotPrefab()
    {
        (AI_NetworkBehaviour_ButlerBot bot, AI_StateMachine_ButlerBot machine) = MeleePrefab<AI_NetworkBehaviour_ButlerBot, AI_StateMachine_ButlerBot, AI_State_ButlerBot_Chase, AI_State_MeleeAttack>("ButlerBot", AI_NetworkBehaviourType.ButlerBot, 50f, 1.5f, 5f);
        foreach (string face in new[] { "Help", "Damaged", "Normal", "Stunned" })
        {
            machine.Set("screen_" + face, Child(machine.transform, "Screen_" + face));
        }
        machine.Set("tracksRenderer", Add<MeshRenderer>(machine.transform, "Tracks"));
        Transform states = machine.transform.Find("States");
        BoxCollider pickupCollider = Add<BoxCollider>(machine.transform, "PickupCollider");
        pickupCollider.gameObject.SetActive(false);
        var revive = State<AI_State_Revive>(states, "Revive", ("reviveTimer", new TimerEventer(5f)), ("doneRevivingState", states.Find("Walk").GetComponent<AI_State>()), ("pickupColliderToReset", pickupCollider));
        Object.DestroyImmediate(states.Find("Dead").gameObject);
        machine.deadState = State<AI_State_ButlerBot_Dead>(states, "Dead", ("removeBodyTime", 5f), ("decayState", revive), ("pickupColliderToReset", pickupCollider));
        return bot;
    }

    private static AI_NetworkBehaviour PufferFishPrefab()
    {
        (AI_NetworkBehaviour_Animal fish, AI_StateMachine_PufferFish machine, Transform states) = Animal<AI_NetworkBehaviour_Animal, AI_StateMachine_PufferFish>("PufferFish", AI_NetworkBehaviourType.PufferFish, 10f, "Raw_Meat");
        machine.gameObject.AddComponent<AI_Movement_Lean>();
        machine.Set("particleEmitInterval", new Interval_Float(3f, 1f));
        GameObject cloud = Engine.CreatePrefab("PoisonCloud");
        cloud.AddComponent<PufferFishParticleCloud>().Set("cloudRadius", 3f).Set("buff_poison", Resources.Load<SO_Buff_DOT>("BuffAssets/Poison")).Set("cloudEmitter", cloud.AddComponent<StudioEventEmitter>());
        var circle = State<AI_State_PufferFish_CirculateWater>(states, "Circle", ("playerDistance", 12f), ("circulationRadius", 5f), ("pointDistance", 1f), ("targetMovementSpeed", 1f), ("minYPoint", -3f), ("maxYPoint", -1f), ("movementType", MovementType.Translate_Simple));
        machine.state_explode = State<AI_State_PufferFish_Explode>(states, "Explode", ("particlePrefab", cloud), ("explosionDamage", 10f));
        var chase = State<AI_State_Chase_Water_PufferFish>(states, "Chase", ("reachTargetState", machine.state_explode), ("lostTargetState", circle));
        circle.Set("nextState", chase);
        machine.damageTakenState = machine.state_explode;
        machine.Set("startState", circle);
        return fish;
    }

    private static AI_NetworkBehaviour StoneBirdPrefab()
    {
        (AI_NetworkBehaviour_StoneBird bird, AI_StateMachine_StoneBird machine, Transform states) = Animal<AI_NetworkBehaviour_StoneBird, AI_StateMachine_StoneBird>("StoneBird", AI_NetworkBehaviourType.StoneBird, 50f, "Raw_Meat");
        bird.stateMachineStoneBird = machine;
        GameObject stone = Engine.CreatePrefab("Stone");
        stone.AddComponent<SphereCollider>();
        stone.AddComponent<Rigidbody>();
        var grab = State<AI_State_StoneBird_GrabStone>(states, "GrabStone");
        machine.dropStoneState = State<AI_State_StoneBird_DropStone>(states, "DropStone", ("stoneModel", Child(machine.movement.model, "StoneModel")), ("stonePrefab", stone), ("stoneDroppedState", grab));
        machine.damageTakenState = grab;
        machine.Set("startState", grab);
        return bird;
    }

    private static AI_NetworkBehaviour BeeSwarmPrefab()
    {
        (AI_NetworkBehaviour_BugSwarm swarm, AI_StateMachine_BugSwarm machine, Transform states) = Animal<AI_NetworkBehaviour_BugSwarm, AI_StateMachine_BugSwarm>("BeeSwarm", AI_NetworkBehaviourType.BugSwarm_Bee, 20f, "Raw_Meat");
        swarm.damageFrequency = 5f;
        swarm.tag = "BeeSwarm";
        // The net catches the live swarm by the collider that holds its pickup, on the layer that E's ray passes by.
        Object.DestroyImmediate(swarm.transform.Find("Body").gameObject);
        swarm.GetComponent<BoxCollider>().enabled = true;
        swarm.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
        machine.particleController = machine.gameObject.AddComponent<ParticleController>();
        machine.particleController.particleParent = Child(machine.transform, "Particles").transform;
        Add<ParticleSystem>(machine.particleController.particleParent, "Bees");
        machine.Set("startState", State<AI_State_CirculateSpawn>(states, "Hover", ("circulationRadius", 1f), ("targetMovementSpeed", 1f), ("movementType", MovementType.Translate_Simple)));
        return swarm;
    }

    /// <summary>The charger that sits on the landmark: it walks about its spot and charges the closest player that comes near.</summary>
    private static void Charger(Transform landmark)
    {
        AI_StateMachine_Charger machine = Placed<AI_StateMachine_Charger>(landmark, "Charger", new Vector3(0f, 1f, 40f));
        machine.movement = machine.gameObject.AddComponent<AI_Movement>();
        Transform states = Child(machine.transform, "States").transform;
        var walk = State<AI_State_CirculateSpawn>(states, "Walk", ("playerDistance", 8f), ("circulationRadius", 1f), ("movementType", MovementType.Translate_Simple));
        walk.Set("nextState", State<AI_State_Charger_Charge>(states, "Charge", ("movement", machine.movement), ("nextState", walk), ("chargeDamage", 10f), ("maxChargeDistance", 8f)));
        machine.Set("startState", walk);
    }

    static partial void PlayerPrefabCreatures(Network_Player player)
    {
        Add<SharkBaitThrower>(player.transform, "SharkBaitThrower").Set("sharkBaitPrefab", SharkBaitPrefab()).Set("handParent", player.rightHandParent);
    }

    /// <summary>The bait the player holds and throws to the sea: a block that draws the shark.</summary>
    private static SharkBait SharkBaitPrefab()
    {
        if (sharkBaitPrefab == null)
        {
            sharkBaitPrefab = BlockPrefab<SharkBait>("SharkBait", new Vector3(0.4f, 0.4f, 0.4f));
            Rigidbody body = sharkBaitPrefab.gameObject.AddComponent<Rigidbody>();
            body.isKinematic = true;
            sharkBaitPrefab.Set("body", body).Set("maxHealth", 10);
        }
        return sharkBaitPrefab;
    }

    /// <summary>The chicken: wild until captured and carried, then tamed; it grows hungry and lays eggs on the raft.</summary>
    private static AI_NetworkBehaviour ChickenPrefab()
    {
        (AI_NetworkBehaviour_Chicken chicken, AI_StateMachine_Domestic machine, Transform states) = Animal<AI_NetworkBehaviour_Chicken, AI_StateMachine_Domestic>("Chicken", AI_NetworkBehaviourType.Chicken, 20f, "Raw_Meat");
        AI_Movement movement = machine.movement;
        movement.characterController = machine.gameObject.AddComponent<CharacterController>();
        movement.waterFloat = machine.gameObject.AddComponent<WaterFloatDomesticRigidbody>();
        movement.useGravity = true;
        machine.gameObject.AddComponent<CaptureAnimal>();
        Rigidbody ragdoll = Add<Rigidbody>(machine.transform, "Ragdoll");
        ragdoll.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        machine.gameObject.AddComponent<RagdollManager>().Set("animator", machine.animController.animator).mainRigidbody = ragdoll;
        Object.DestroyImmediate(states.Find("Dead").gameObject);
        machine.deadState = State<AI_State_Dead_Domestic>(states, "Dead", ("createRigidBodyAtTop", false));
        BoxCollider carryCollider = Add<BoxCollider>(machine.transform, "CarryCollider");
        carryCollider.size = new Vector3(1.2f, 1.2f, 1.2f);
        carryCollider.gameObject.AddComponent<RaycastInteractable>();
        Domestic_Carry carry = carryCollider.gameObject.AddComponent<Domestic_Carry>().Set("colliders", new Collider[] { carryCollider });
        carry.nameTagWriter = Add<TrophyTextwriter>(machine.transform, "NameTag").Set("textMesh", Add<TMPro.TextMeshPro>(machine.transform, "NameText")).Set("editWithMouseHover", false);
        chicken.nameTag = carry.nameTagWriter;
        var walk = State<AI_State_Domestic_Walk>(states, "Walk", ("movementType", MovementType.CharacterController), ("switchDirectionInterval", new Interval_Float(4f, 2f)), ("targetMovementSpeed", 1f));
        walk.Set("waitState", State<AI_State_Wait_Domestic_Eat>(states, "Wait", ("waitInterval", new Interval_Float(1f, 2f)), ("nextState", walk), ("eatTime", 2f), ("eatChance", 50f))).Set("waitChance", 50f);
        var eat = State<AI_State_Domestic_Eat>(states, "Eat", ("waitInterval", new Interval_Float(2f, 2f)), ("nextState", walk), ("itemToEat", Item("Seed_Grass")));
        var hungry = State<AI_State_Domestic_Hungry>(states, "Hungry", ("eatState", eat), ("defaultNoFoodStrafeState", walk), ("foodCheckDistance", 8f));
        hungry.lineCastTransform = machine.transform;
        var layEgg = State<AI_State_Wait>(states, "LayEgg", ("waitInterval", new Interval_Float(1f, 1f)), ("nextState", walk));
        Animator animator = machine.animController.animator;
        animator.AddTransition("LayEgg", 0, ("LayEgg", true));
        animator.gameObject.AddComponent<AnimationEventCaller>().Set("anim", animator).Set("connections", new System.Collections.Generic.List<AnimationConnection>
        {
            new AnimationConnection { layerName = "Base Layer", stateName = "LayEgg", timeOfEvent = 0.5f, functionName = "Animation_LayEgg", objectReciever = animator.gameObject }
        });
        chicken.Set("defaultRaftState", walk).Set("defaultLandmarkState", walk).Set("capturedState", State<AI_State_Captured>(states, "Captured"))
            .Set("carriedState", State<AI_State_Carried>(states, "Carried")).Set("hungryState", hungry).Set("eatState", eat).Set("waterState", State<AI_State_Domestic_Water>(states, "Water"))
            .Set("dropEggPoint", machine.transform).Set("eggDropInterval", new Interval_Float(6f, 6f)).Set("layEggState", layEgg);
        machine.Set("startState", walk);
        return chicken;
    }

    /// <summary>The block that, once placed, lets a tamed chicken out onto the raft.</summary>
    private static Block ChickenBlockPrefab()
    {
        return BlockPrefab<PlaceableAnimalEntity>("Placeable_Chicken", new Vector3(1f, 1f, 1f)).Set("animalType", AI_NetworkBehaviourType.Chicken);
    }

    /// <summary>The nest a seagull broods in, laying eggs and feathers.</summary>
    private static Block BirdsNestPrefab()
    {
        Block block = BlockPrefab<Block>("Birdsnest", new Vector3(1f, 0.4f, 1f));
        block.tag = "BirdsNest";
        GameObject[] Items(string name, int count)
        {
            GameObject[] items = Enumerable.Range(0, count).Select(i => Child(block.transform, name + i)).ToArray();
            foreach (GameObject item in items)
            {
                item.SetActive(false);
            }
            return items;
        }
        BirdsNest nest = block.gameObject.AddComponent<BirdsNest>();
        nest.eggs = Items("Egg", 3);
        nest.feathers = Items("Feather", 2);
        return block;
    }

    /// <summary>The seagull that follows the raft and raids its crops, scarecrows and nests.</summary>
    private static void Seagull(Raft raft)
    {
        Add<SeagullParent>(raft.transform, "SeagullParent");
        GameObject go = Child(raft.transform, "Seagull");
        go.SetActive(false);
        go.transform.position = new Vector3(10f, 15f, 0f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        SphereCollider hitCollider = go.AddComponent<SphereCollider>();
        hitCollider.isTrigger = true;
        Network_Entity entity = go.AddComponent<Network_Entity>();
        entity.entityType = EntityType.Enemy;
        entity.stat_health = Add<Stat_Health>(go.transform, "Health").Set("maxValue", 10f).Set("startValue", 10f);
        PickupItem pickup = go.AddComponent<PickupItem>();
        pickup.networkID = go.AddComponent<PickupItem_Networked>();
        PickupChanneling channeling = go.AddComponent<PickupChanneling>();
        channeling.pickupItem = pickup;
        Seagull seagull = go.AddComponent<Seagull>();
        seagull.entityComponent = entity;
        seagull.anim = go.AddComponent<Animator>();
        seagull.pickupItem = pickup;
        seagull.pickupItemChanneling = channeling;
        seagull.waterFloat = go.AddComponent<WaterFloatDravelin_Rigidbody>().Set("body", body);
        seagull.waterFloat.enabled = false;
        foreach (string emitter in new[] { "eventEmitter_Damaged", "eventEmitter_Wingflap", "eventEmitter_Peck", "eventEmitter_Scream" })
        {
            seagull.Set(emitter, Add<StudioEventEmitter>(go.transform, emitter));
        }
        seagull.Set("rigidBody", body).Set("deadColliders", new Collider[] { hitCollider }).Set("itemSearchMask", (LayerMask)LayerMask.GetMask("Block"))
            .Set("flyAwayTimeInterval", new Interval_Float(60f, 30f)).Set("screamInterval", new Interval_Float(20f, 10f)).Set("searchCropInterval", 0.05f)
            .Set("timeUntilEatCrop", 2f).Set("broodTime", 5f).Set("dropEggInNest", true);
        go.SetActive(true);
    }

    /// <summary>The crate lashed in the water at a corner of the raft (it drifts with the raft), which a player on the deck carries.</summary>
    private static void CarryItem(Transform raft)
    {
        GameObject crate = Child(raft, "Crate");
        crate.transform.localPosition = new Vector3(3f, 0f, -1.5f);
        crate.AddComponent<Rigidbody>().isKinematic = true;
        // Lashed, the crate is only a trigger (the ray finds it, and nothing built on the raft can touch it); the carry turns its solid
        // box on where it is dropped.
        BoxCollider box = crate.AddComponent<BoxCollider>();
        box.enabled = false;
        BoxCollider lashing = crate.AddComponent<BoxCollider>();
        lashing.isTrigger = true;
        Carry carry = crate.AddComponent<Carry>().Set("colliders", new Collider[] { box, lashing });
        crate.AddComponent<RaycastInteractable>();
        Carry_Item item = crate.AddComponent<Carry_Item>().Set("objectToParent", crate.transform).Set("sceneObjectIndex", 9001u);
        item.carryScript = carry;
    }
}
