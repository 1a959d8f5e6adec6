/*
 * Runs a tameable networked animal. It tracks whether the animal is tamed, how hungry it is, and
 * whether it is on the raft, on land (Landmark) or in water, and keeps host and remote clients in
 * step. The host runs hunger, the starving animation flag and ground-based state changes each
 * frame. Remote clients only reparent and interpolate toward positions received in
 * Message_Domestic_Update. Capture and carry events from child CaptureAnimal and Carry components
 * are applied and broadcast by the host, or forwarded to the host by clients; Deserialize applies
 * the matching messages on the receiving side.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_NetworkBehaviour_Domestic : AI_NetworkBehaviour_Animal
{
    #region Variables

    public bool IsTamed { get; set; }
    /// <summary>
    /// True only while the animal is tamed and its hunger timer is still above zero.
    /// </summary>
    public bool IsDomestic => !IsStarving && IsTamed;
    /// <summary>
    /// HandleHunger clamps the timer at zero, so hunger decay alone stops exactly at this starving
    /// threshold.
    /// </summary>
    public bool IsStarving => HungerTimer <= 0;

    public float HungerTimer
    {
        get => _hungerTimer;
        set => _hungerTimer = value;
    }

    /// <summary>
    /// Every assignment runs RefreshDomesticState, even when the value is unchanged, and that can
    /// switch the AI state and reparent the animal. SetDomesticStateDependingOnGround compares
    /// before assigning Raft for that reason. OnRestoreFinished writes the backing field directly
    /// to avoid these side effects.
    /// </summary>
    public DomesticStateType DomesticState
    {
        get => _domesticState;
        set
        {
            _domesticState = value;
            RefreshDomesticState();
        }
    }

    /// <summary>
    /// Exposes the extra delay that HandleHunger counts down before it forces a starving animal
    /// back into hungryState.
    /// </summary>
    public float CooldownToHungerState { get => backToHungerStateCooldown; set => backToHungerStateCooldown = value; }

    /// <summary>
    /// Local offsets from the carrying player's right hand, used for a first-person local carrier;
    /// the thirdP pair below is used in third person and for carriers seen from other machines.
    /// </summary>
    [SerializeField] protected Vector3 carryPosOffset;
    [SerializeField] protected Vector3 carryRotOffset = Vector3.zero;

    [SerializeField] protected Vector3 thirdPcarryPosOffset;
    [SerializeField] protected Vector3 thirdPcarryRotOffset = Vector3.zero;

    /// <summary>
    /// AI states entered by RefreshDomesticState when DomesticState becomes Raft or Landmark.
    /// </summary>
    [SerializeField] AI_State defaultRaftState;
    [SerializeField] AI_State defaultLandmarkState;

    [SerializeField] AI_State capturedState;
    [SerializeField] AI_State carriedState;
    [SerializeField] AI_State hungryState;
    [SerializeField] AI_State eatState;
    /// <summary>
    /// While the machine is in this state, HandleHunger never forces hungryState.
    /// </summary>
    [SerializeField] AI_State_Domestic_Water waterState;

    /// <summary>
    /// Shown for tamed and carried animals and hidden for untamed ones; it is initialized with the
    /// network entity in SetNetworkIndexes.
    /// </summary>
    [SerializeField] public TextWriterObject nameTag;

    private DomesticStateType _domesticState;
    /// <summary>
    /// Set on remote clients from each Message_Domestic_Update. When true, networkPosition is local
    /// to lockedPivot, so UpdateRemoteclient parents to it before interpolating.
    /// </summary>
    private bool isNetworkPositionLocal;

    [HideInInspector] public Carry carryScript;
    [HideInInspector] public CaptureAnimal captureScript;
    /// <summary>
    /// Parent transform for animals standing on the raft. It is taken from GameManager in Start,
    /// and again in RefreshDomesticState if still null.
    /// </summary>
    [HideInInspector] public Transform lockedPivot;

    public RareMaterial rareMaterialScript;

    protected AI_StateMachine_Domestic stateMachine_Domestic;
    private AI_Movement movement;

    // Domestic
    private float _hungerTimer;
    /// <summary>
    /// Default only; Start overwrites it with the current game mode's starve time.
    /// </summary>
    private float totalStarveTime = 60f;

    // Back to Hunger State when near box, extra cooldown
    private float backToHungerStateCooldown;

    // Achievement Checker
    private bool hasGivenAchievment;
    #endregion

    #region Unity

    /// <summary>
    /// Caches movement and the domestic state machine, then hooks the carry and capture events.
    /// Only the host subscribes to the water-float hit event, so only the host switches to Water
    /// from that event.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        movement = GetComponentInChildren<AI_Movement>();
        stateMachine_Domestic = GetComponent<AI_StateMachine_Domestic>();

        // InitializeCarryScript disables the carry collider; it stays off until QuickTame enables
        // it, so untamed animals cannot be picked up this way.
        InitializeCarryScript();
        InitializeCaptureScript();

        if (Dravelin_Network.IsHost)
        {
            movement.waterFloat.OnHitWater += OnHitWater;
        }
    }
    protected override void Start()
    {
        base.Start();

        if (GameManager.Singleton != null)
        {
            lockedPivot = GameManager.Singleton.lockedPivot;
        }

        // Local
        totalStarveTime = GameModeValueManager.GetCurrentGameModeValue().domesticVariables.starveTime;

        // Only the host, outside the menu scene, and only for animals not restored from a save,
        // rolls a rare material and the starting hunger. Clients receive the material index
        // through the RareMaterial RPC, and loaded animals keep their restored values.
        if (Dravelin_Network.IsHost && !Dravelin_Network.InMenuScene && !hasBeenLoaded)
        {
            if (rareMaterialScript != null)
            {
                rareMaterialScript.AssignRandomRareMaterial();
                Network.RPC(
                new Message_RareMaterial(Messages.RareMaterial, Network.NetworkIDManager, ObjectIndex, rareMaterialScript),
                Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }

            HungerTimer = GameModeValueManager.GetCurrentGameModeValue().domesticVariables.startHunger;
        }

        // New untamed animals hide the tag and tamed ones show it. A loaded untamed animal is left
        // alone here; OnRestoreFinished or a CreateDomestic message hides its tag.
        if (!hasBeenLoaded && !IsTamed)
        {
            // When loaded through ID Manager just spawn object, it's updates will sync name tag.
            SetNameTagEnabled(false);
        }
        else if(IsTamed)
        {
            SetNameTagEnabled(true);
        }

        // Menu-scene animals are forced into Raft; RefreshDomesticState skips its raycast
        // reparenting in the menu.
        if (Dravelin_Network.InMenuScene)
        {
            DomesticState = DomesticStateType.Raft;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Dead animals keep base updates but skip the layer and animation logic below.
        if (networkEntity.IsDead)
        {
            return;
        }

        // Layermasks for the domestics
        if(transform.parent == lockedPivot)
        {
            // The layer follows the parent every frame: parented to lockedPivot means raft
            // collision, anything else means landmark collision.
            transform.gameObject.layer = (int)LayerMasks.MASK_DomesticRaftCollision;
        }
        else
        {
            transform.gameObject.layer = (int)LayerMasks.MASK_DomesticLandmarkCollision;
        }

        // Calculate Animation Speed based on Movement.
        if (DomesticState == DomesticStateType.Raft &&
            !carryScript.IsBeingCarried &&
            stateMachine_Domestic.movement.movementType == MovementType.CharacterController)
        {
            // This block only runs for an animal on the raft that is not carried and is moved by a
            // CharacterController.
            Vector3 temp;

            // Reset Rotation 
            temp = stateMachine_Domestic.transform.localEulerAngles;
            temp.x = temp.z = 0f;
            stateMachine_Domestic.transform.localEulerAngles = Vector3.zero;

            if (movement.model != null)
            {
                temp = movement.model.localEulerAngles;
                temp.x = temp.z = 0f;
                movement.model.localEulerAngles = temp;
            }

            float speed = stateMachine_Domestic.movement.characterController.velocity.magnitude;
            speed = Helper.MapValue(0f, stateMachine_Domestic.movement.MovementSpeed, speed, 0f, 1f);

            // Set all remote_clients's animation speed to max movement speed instead of character controller velocity.
            if (!Dravelin_Network.IsHost)
            {
                // Remote clients use MovementSpeed itself. After Clamp01, any MovementSpeed of 1
                // or more plays as full speed 1.
                speed = stateMachine_Domestic.movement.MovementSpeed;
            }

            // Values at or below 0.15 snap to 0, so small residual velocities play as idle.
            if (speed <= 0.15f)
            {
                speed = 0f;
            }

            float oldSpeed = stateMachine_Domestic.animController.GetFloat("Speed");

            // MoveTowards changes the parameter by at most 7 per second. At 60 fps, deltaTime is
            // about 0.0167, each step is about 0.117, and going from 0 to 1 takes about 9 frames.
            stateMachine_Domestic.animController.SetFloat("Speed",
                Mathf.MoveTowards(
                    oldSpeed,
                    Mathf.Clamp01(speed),
                    Time.deltaTime * 7));

            // If the water float has put the animal on the surface while it is in the raft state,
            // the state flips to Water.
            if (movement.waterFloat != null && movement.waterFloat.setToSurface)
            {
                DomesticState = DomesticStateType.Water;
            }
        }
    }

    /// <summary>
    /// In the menu scene, the host skips the base update and all hunger logic. Otherwise only tamed
    /// animals get hunger, the starving flag and ground-based state changes.
    /// </summary>
    protected override void UpdateHost()
    {
        if (Dravelin_Network.InMenuScene)
        {
            return;
        }

        base.UpdateHost();

        if (IsTamed)
        {
            HandleHunger();
            HandleStarving();
            SetDomesticStateDependingOnGround();
        }
    }

    /// <summary>
    /// A carried animal follows the carrier's hand through its parent, so interpolation is skipped.
    /// Otherwise the parent is set first, so LerpMovement reads networkPosition in the matching
    /// space: local to lockedPivot, or world.
    /// </summary>
    protected override void UpdateRemoteclient()
    {
        if (carryScript.IsBeingCarried)
        {
            return;
        }

        // Set Parent
        if (isNetworkPositionLocal)
        {
            stateMachine_Domestic.transform.SetParentSafe(lockedPivot);
        }
        else
        {
            stateMachine_Domestic.transform.SetParentSafe(null);
        }

        LerpMovement(networkPosition, isNetworkPositionLocal);
        LerpRotation(networkEuler);
    }

    /// <summary>
    /// Maps Raft to the raft collision layer and both Landmark and Water to the landmark collision
    /// layer; other values leave the layer as it is.
    /// </summary>
    protected void SetObjectLayerDependingOnState(DomesticStateType type)
    {
        switch (type)
        {
            case DomesticStateType.Raft:
                transform.gameObject.layer = (int)LayerMasks.MASK_DomesticRaftCollision;
                break;

            case DomesticStateType.Landmark: 
            case DomesticStateType.Water:
                transform.gameObject.layer = (int)LayerMasks.MASK_DomesticLandmarkCollision;
                break;
        }
    }

    #endregion

    #region Network

    /// <summary>
    /// Captures are ignored in water. The host applies Captured at once and broadcasts
    /// AnimalCaptured. A client does not apply it locally; it sends the request to the host and
    /// waits for the host's message.
    /// </summary>
    private void OnCaptured()
    {
        if (DomesticState == DomesticStateType.Water)
        {
            return;
        }

        Message_AnimalCaptured msgCaptured = new Message_AnimalCaptured(Messages.AnimalCaptured, Network.NetworkIDManager, ObjectIndex, true);

        if (Dravelin_Network.IsHost)
        {
            Captured();

            if (Network != null)
            {
                Network.RPC(msgCaptured, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        else
        {
            if (Network != null)
            {
                Network.SendP2P(Network.HostID, msgCaptured, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }

    }

    /// <summary>
    /// Same host/client split as OnCaptured; the carrier is identified to other machines by
    /// steamID.
    /// </summary>
    private void OnStartCarry(Network_Player player)
    {
        Message_NetworkBehaviour_ID_SteamID msg = new Message_NetworkBehaviour_ID_SteamID(
            Messages.StartCarryAIBehaviour,
            Network.NetworkIDManager, 
            ObjectIndex,
            player.steamID);

        if (Dravelin_Network.IsHost)
        {
            StartCarry(player);

            if (Network != null)
            {
                Network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        else
        {
            if (Network != null)
            {
                Network.SendP2P(Network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    /// <summary>
    /// Mirror of OnStartCarry; receivers resolve the steamID back to a player and run StopCarry.
    /// </summary>
    private void OnStopCarry(Network_Player player)
    {
        Message_NetworkBehaviour_ID_SteamID msg = new Message_NetworkBehaviour_ID_SteamID(
            Messages.StopCarryAIBehaviour,
            Network.NetworkIDManager,
            ObjectIndex,
            player.steamID);

        if (Dravelin_Network.IsHost)
        {
            StopCarry(player);

            if (Network != null)
            {
                Network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        else
        {
            if (Network != null)
            {
                Network.SendP2P(Network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    /// <summary>
    /// Only the host subscribes to this event; dead animals do not change state.
    /// </summary>
    private void OnHitWater()
    {
        if(networkEntity.IsDead)
        {
            return;
        }

        DomesticState = DomesticStateType.Water;
    }

    /// <summary>
    /// Tames at once: enables the carry collider, enters Raft and shows the name tag. On the host
    /// it broadcasts QuickTameAnimal so clients run the same method. When clients run it from
    /// Deserialize, IsHost is false, so they do not send it on.
    /// </summary>
    protected virtual void QuickTame()
    {
        IsTamed = true;
        carryScript.EnableCollider();
        DomesticState = DomesticStateType.Raft;
        SetNameTagEnabled(true);

        if (Dravelin_Network.IsHost)
        {
            Message_NetworkBehaviour_ID msgTamed = new Message_NetworkBehaviour_ID(Messages.QuickTameAnimal, Network.NetworkIDManager, ObjectIndex);
            Network.RPC(msgTamed, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    /// <summary>
    /// Makes tame AFTER list is refreshed (drops, etc.)
    /// </summary>
    public void QuickTameLate()
    {
        // Taming is deferred through a coroutine, so the caller's current work finishes before
        // QuickTame runs.
        StartCoroutine(QuickTameDelayed());
    }

    /// <summary>
    /// WaitForSeconds is time-based: 0.05 s is about three frames at 60 fps and one at 20 fps.
    /// </summary>
    private IEnumerator QuickTameDelayed()
    {
        // Skip one frame
        yield return new WaitForSeconds(0.05f);

        QuickTame();
    }

    #endregion

    #region Misc

    /// <summary>
    /// Additional stuff to set to setup the animal properly. 
    /// </summary>
    /// <param name="objectIndex">The net. ID of the component script</param>
    /// <param name="entityObjectIndex">The net. ID of the Entity script on same gameObject</param>
    public override void SetNetworkIndexes(uint objectIndex, uint entityObjectIndex)
    {
        base.SetNetworkIndexes(objectIndex, entityObjectIndex);

        // The name tag is initialized with networkEntity after the base call has applied both
        // indexes.
        nameTag.Initialize(networkEntity);
    }
    public virtual void SetNameTagEnabled(bool value)
    {
        if(nameTag != null)
        {
            nameTag.gameObject.SetActiveSafe(value);
        }
    }

    /// <summary>
    /// Enters capturedState and plays the distress sound. Only on this instance's first capture
    /// does it raise the captured-animals stat. If the rolled rare index is above 0, it also
    /// unlocks the rare-capture achievement, so index 0 counts as not rare.
    /// </summary>
    protected virtual void Captured()
    {
        if (stateMachine_Domestic != null)
        {
            stateMachine_Domestic.ChangeState(capturedState);

            FMODUnity.RuntimeManager.PlayOneShotSafe(stateMachine_Domestic.eventRef_distressed, transform.position);

            if (!hasGivenAchievment)
            {
                hasGivenAchievment = true;

                AchievementHandler.SetStat(StatType.stat_player_capturedAnimals, ++AchievementHandler.Stat_player_capturedAnimals);

                if(rareMaterialScript != null)
                {
                    if(rareMaterialScript.randomizer.lastRandomizedIndex > 0)
                    {
                        AchievementHandler.UnlockAchievement(AchievementType.ach_captureRareAnimal);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used when a tamed animal is created on a joining machine while being carried, giving the
    /// carrier time to exist before the carry starts.
    /// </summary>
    private IEnumerator StartCarryDelayed(Network_Player player, float delay)
    {
        yield return new WaitForSeconds(delay);

        StartCarry(player);
    }

    /// <summary>
    /// Returns false when there is no carry script or someone already carries the animal;
    /// Deserialize passes that result back. Movement and water physics are switched off before the
    /// animal is parented to the hand, then carriedState is entered. Capture flags are cleared so
    /// the animal cannot be captured while held.
    /// </summary>
    protected virtual bool StartCarry(Network_Player player)
    {
        if (carryScript == null || carryScript.CarryingPlayer != null)
        {
            return false;
        }

        if (movement != null)
        {
            movement.SetMovementType(MovementType.None);

            // No water physics.
            movement.waterFloat.DeActivate();
        }

        if (carryScript != null)
        {
            SetStartCarriedOffsets(player);

            carryScript.StartCarrying(player);
        }

        if (stateMachine_Domestic != null)
        {
            // Change State
            stateMachine_Domestic.ChangeState(carriedState);
        }

        if (captureScript != null)
        {
            // Now we are in a box
            captureScript.IsCaptured = false;

            // We can't capture while in box
            captureScript.IsCapturable = false;
        }

        SetNameTagEnabled(true);
        return true;
    }

    /// <summary>
    /// Returns false if nobody carries the animal. It drops the animal near the player and moves
    /// circulation spawn points to the drop spot. It also makes the animal capturable again,
    /// chooses raft, land or water from the player's situation, and turns gravity back on.
    /// </summary>
    protected virtual bool StopCarry(Network_Player player)
    {
        if (carryScript == null || carryScript.CarryingPlayer == null)
        {
            return false;
        }

        if (carryScript != null)
        {
            carryScript.StopCarrying(player);

            SetStopCarriedOffsets(player);
        }

        // Refresh Spawn Point for Circulation States
        AI_State_CirculateSpawn[] children = GetComponentsInChildren<AI_State_CirculateSpawn>(true);
        foreach (AI_State_CirculateSpawn child in children)
        {
            child.SetNewSpawnPoint(stateMachine_Domestic.transform.position);
        }

        // We no longer want a box has been put down, ie. we don't want him to run away cause we just missticked
        if (captureScript != null)
        {
            captureScript.IsCapturable = true;
        }

        SetDomesticStateDependingOnPlayerState(player);

        // Enable Gravity
        movement.useGravity = true;

        return true;
    }

    /// <summary>
    /// Any missing reference aborts before parenting. A local carrier uses first- or third-person
    /// offsets depending on its view and listens for view swaps. Any other carrier always uses the
    /// third-person offsets.
    /// </summary>
    protected virtual void SetStartCarriedOffsets(Network_Player player)
    {
        if (player == null ||
            player.rightHandParent == null ||
            player.currentModel == null ||
            stateMachine_Domestic == null)
        {
            return;
        }

        // We need to parent them to the player to we need to parent it to the hand so it moves with it. Don't use SetParentSafe() we wanna parent it at all cost.
        stateMachine_Domestic.transform.SetParent(player.rightHandParent);

        if (player.IsLocalPlayer)
        {
            ListenToCharacterPerspectiveChange(player, true);

            if (player.currentModel.thirdPersonSettings.ThirdPersonState)
            {
                // Transform offsets for third person/ remote client
                stateMachine_Domestic.transform.localPosition = thirdPcarryPosOffset;
                stateMachine_Domestic.transform.localEulerAngles = thirdPcarryRotOffset;
            }
            else
            {
                // Transform offsets for first person
                stateMachine_Domestic.transform.localPosition = carryPosOffset;
                stateMachine_Domestic.transform.localEulerAngles = carryRotOffset;
            }
        }
        else
        {
            // Transform offset for remote client
            stateMachine_Domestic.transform.localPosition = thirdPcarryPosOffset;
            stateMachine_Domestic.transform.localEulerAngles = thirdPcarryRotOffset;
        }

        // We want animations to be localplayer space when carried.
        stateMachine_Domestic.movement.model.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Parents the animal to the player's own parent and places it 0.9 units below the player's
    /// transform along the player's up axis. It resets world rotation to identity and sets a
    /// uniform scale of scaledSize. Only a local carrier unsubscribes from view swaps, matching the
    /// subscription made in SetStartCarriedOffsets.
    /// </summary>
    protected virtual void SetStopCarriedOffsets(Network_Player player)
    {
        // Set parent and scale and then offset to end carried pos.
        stateMachine_Domestic.transform.SetParent(player.transform.parent);
        stateMachine_Domestic.transform.position = player.transform.position - player.transform.up * 0.9f;
        stateMachine_Domestic.transform.rotation = Quaternion.Euler(Vector3.zero);
        stateMachine_Domestic.transform.localScale = new Vector3(scaledSize, scaledSize, scaledSize);

        if (player.IsLocalPlayer)
        {
            ListenToCharacterPerspectiveChange(player, false);
        }
    }
    
    /// <summary>
    /// Each carry by the local player adds one handler and each drop removes it. The two calls must
    /// stay paired, or swaps after the drop would still move the animal.
    /// </summary>
    private void ListenToCharacterPerspectiveChange(Network_Player playerNetwork, bool value)
    {
        if (value)
        {
            playerNetwork.currentModel.thirdPersonSettings.OnThirdpersonModelChange += OnPerspectiveSwap;
        }
        else
        {
            playerNetwork.currentModel.thirdPersonSettings.OnThirdpersonModelChange -= OnPerspectiveSwap;
        }
    }

    /// <summary>
    /// Re-applies the matching hand offsets when the local carrier changes view mid-carry.
    /// </summary>
    private void OnPerspectiveSwap(bool toThirdPerson)
    {
        if (toThirdPerson)
        {
            // Transform offsets for third person/ remote client
            stateMachine_Domestic.transform.localPosition = thirdPcarryPosOffset;
            stateMachine_Domestic.transform.localEulerAngles = thirdPcarryRotOffset;
        }
        else
        {
            // Transform offsets for first person
            stateMachine_Domestic.transform.localPosition = carryPosOffset;
            stateMachine_Domestic.transform.localEulerAngles = carryRotOffset;
        }
    }

    #endregion

    #region Hunger

    /// <summary>
    /// No hunger decay while captured, dead or carried. The clamp keeps the timer at 0 or above:
    /// 0.01 left with a deltaTime of 0.016 gives 0, not -0.006. A starving animal outside hungry
    /// and eat states counts the cooldown down and, once it reaches 0 and the animal is not in
    /// water, is pushed into hungryState. This method never raises the cooldown again.
    /// </summary>
    private void HandleHunger()
    {
        if (captureScript.IsCaptured || networkEntity.IsDead || carryScript.IsBeingCarried)
        {
            return;
        }

        HungerTimer = Mathf.Clamp(HungerTimer - Time.deltaTime, 0, float.MaxValue);

        // Don't switch back into hungry if being carried in carry box.
        if (carryScript.IsBeingCarried)
        {
            return;
        }

        // While being hungry but performing important tasks, go back to hungry
        if (IsStarving &&
            stateMachine_Domestic.currentState != hungryState &&
            stateMachine_Domestic.currentState != eatState)
        {
            backToHungerStateCooldown -= Time.deltaTime;

            if (backToHungerStateCooldown <= 0 &&
                 stateMachine_Domestic.currentState != waterState)
            {
                stateMachine_Domestic.ChangeState(hungryState);
            }
        }
    }

    /// <summary>
    /// Writes IsStarving to the animator; Message_Domestic_Update reads this bool back to send to
    /// clients.
    /// </summary>
    private void HandleStarving()
    {
        stateMachine_Domestic.animController.SetBool("Starving", IsStarving);
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Finds CaptureAnimal on this object or its children and routes its capture event to
    /// OnCaptured; if none is found, it only logs an error.
    /// </summary>
    private void InitializeCaptureScript()
    {
        captureScript = GetComponentInChildren<CaptureAnimal>();
        if (captureScript != null)
        {
            captureScript.OnIsCaptured += OnCaptured;
        }
        else
        {
            Debug.LogError("Can't find 'CaptureAnimal Script' on self or children of " + gameObject.name);
        }
    }

    /// <summary>
    /// Finds Carry, disables its collider until taming and routes the start and stop events; if
    /// none is found, it only logs an error.
    /// </summary>
    private void InitializeCarryScript()
    {
        carryScript = GetComponentInChildren<Carry>();
        if (carryScript != null)
        {
            carryScript.DisableCollider();
            carryScript.OnStartCarry += OnStartCarry;
            carryScript.OnStopCarry += OnStopCarry;
        }
        else
        {
            Debug.LogError("Can't find 'Carry Script' on self or children of " + gameObject.name);
        }
    }

    #endregion

    #region State Handling

    /// <summary>
    /// Water, captured and carried states are left unchanged. Ground under the movement ray that
    /// belongs to the raft gives Raft. Non-raft ground gives Landmark, but only if a ray from the
    /// model along its down axis finds no raft within 500 units. This method never sets Water.
    /// </summary>
    public void SetDomesticStateDependingOnGround()
    {
        // Don't do anything while in water or is captured to keep captured state and water state.
        if (DomesticState == DomesticStateType.Water)
        {
            return;
        }

        if (captureScript != null && captureScript.IsCaptured)
        {
            return;
        }

        if (carryScript != null && carryScript.IsBeingCarried)
        {
            return;
        }

        // If we haved raycasted from our orientation / main model ~ So we are off our collider.
        if (movement.groundHit.transform != null)
        {
            // If we don't have a StateMachine or collider as parent
            if (Helper.ObjectIsOnLayerParentedToRaft(movement.groundHit.transform.gameObject, LayerMasks.MASK_GroundMask_Raft))
            {
                if (DomesticState != DomesticStateType.Raft)
                {
                    DomesticState = DomesticStateType.Raft;
                }
            }
            // This is our actual raft which has been found via raycast. 
            // Check if underside of our hopped off raft collider hits the raft below - if so, we are in water.
            else if (  Helper.ObjectIsOnLayer(movement.groundHit.transform.gameObject, LayerMasks.MASK_GroundMask_NonRaft) &&
                      (int)DomesticState != (int)DomesticStateType.Water &&
                     !movement.RayCastHitDownwards(LayerMasks.MASK_GroundMask_Raft, movement.model.up, -movement.model.up, 500))
            {
                DomesticState = DomesticStateType.Landmark;
            }
        }
    }

    /// <summary>
    /// Checked in priority order: a swimming player gives Water, a player parented to the raft
    /// gives Raft, a player not grounded also gives Raft, and anything else gives Landmark. A
    /// player mid-jump on land at the moment of the drop therefore yields Raft.
    /// </summary>
    private void SetDomesticStateDependingOnPlayerState(Network_Player player)
    {
        if (player.PersonController.controllerType == ControllerType.Water)
        {
            DomesticState = DomesticStateType.Water;
            return;
        }

        if (player.PersonController.HasRaftAsParent)
        {
            DomesticState = DomesticStateType.Raft;
            return;
        }

        if (!player.PersonController.controller.isGrounded)
        {
            DomesticState = DomesticStateType.Raft;
            return;
        }

        DomesticState = DomesticStateType.Landmark;
    }

    /// <summary>
    /// Landmark enters the default land state, enables gravity and unparents. Raft enables gravity
    /// and casts a ray 50 units down from 0.5 above the animal. A raft hit, or no hit at all,
    /// parents to lockedPivot; a non-raft hit unparents; a hit matching neither keeps the current
    /// parent. Water only switches the AI state, ignoring changeAIState and keeping the parent and
    /// gravity.
    /// </summary>
    private void RefreshDomesticState(bool changeAIState = true)
    {
        if(lockedPivot == null
            && GameManager.Singleton != null)
        {
            lockedPivot = GameManager.Singleton.lockedPivot;
        }

        switch (DomesticState)
        {
            case DomesticStateType.Landmark:
                if (changeAIState && stateMachine_Domestic.currentState != defaultLandmarkState)
                {
                    stateMachine_Domestic.ChangeState(defaultLandmarkState);
                }

                // Enable Gravity
                movement.useGravity = true;

                // Parent to nothing.
                stateMachine_Domestic.transform.SetParentSafe(null);

                break;

            case DomesticStateType.Raft:
                if (changeAIState && stateMachine_Domestic.currentState != defaultRaftState)
                {
                    stateMachine_Domestic.ChangeState(defaultRaftState);
                }

                // Enable Gravity
                movement.useGravity = true;

                if (!Dravelin_Network.InMenuScene)
                {
                    // IF raycasthit beneath us before we are parented to raft == parent to the raraycast posted raft
                    if (Physics.Raycast(
                        origin: stateMachine_Domestic.transform.position + (Vector3.up * 0.5f),
                        direction: Vector3.down,
                        hitInfo: out var hitInfo,
                        maxDistance: 50,
                        layerMask: LayerMasks.MASK_GroundMask,
                        queryTriggerInteraction: QueryTriggerInteraction.Ignore))
                    {
                        GameObject raftRaycasted = hitInfo.transform.gameObject;

                        if (Helper.ObjectIsOnLayerParentedToRaft(raftRaycasted, LayerMasks.MASK_GroundMask_Raft))
                        {
                            stateMachine_Domestic.transform.SetParentSafe(lockedPivot);
                        }
                        else if (Helper.ObjectIsOnLayer(raftRaycasted, LayerMasks.MASK_GroundMask_NonRaft))
                        {
                            stateMachine_Domestic.transform.SetParentSafe(null);
                        }
                    }
                    // IF he didn't find a raycast below left and right
                    else
                    {
                        // Parent to raft
                        stateMachine_Domestic.transform.SetParentSafe(lockedPivot);
                    }
                }
                break;

            case DomesticStateType.Water:
                if (stateMachine_Domestic.currentState != waterState)
                {
                    stateMachine_Domestic.ChangeState(waterState);
                }
                break;
        }
    }

    /// <summary>
    /// Assigns currentState directly instead of going through ChangeState, as the rest of this
    /// class does.
    /// </summary>
    public void SetToMoveState()
    {
        stateMachine_Domestic.currentState = defaultRaftState;
    }

    #endregion

    #region Serialization
    /// <summary>
    /// Saved here only when the animal is not tied to a spawner and is alive; spawner-linked
    /// animals go through Create_SaveData, and dead animals are saved by neither.
    /// </summary>
    public override RGD Serialize_Save()
    {
        if (!ConnectedToSpawner && !networkEntity.IsDead)
        {
            return new RGD_Domestic(this);
        }

        return null;
    }

    public override RGD_AI_NetworkBehaviour Create_SaveData()
    {
        if (ConnectedToSpawner && !networkEntity.IsDead)
        {
            return new RGD_Domestic(this);
        }

        return null;
    }

    /// <summary>
    /// The restored state goes into the backing field, so restoring causes no AI state change and
    /// no reparenting. If the machine comes back in carriedState, the carry is aborted and Raft is
    /// set through the property, which does run RefreshDomesticState.
    /// </summary>
    public override void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
    {
        base.OnRestoreFinished(rgdNetworkBehaviour);

        if (rgdNetworkBehaviour is RGD_Domestic rgd)
        {
            rgd.RestoreDomesticBehaviour(this);

            _domesticState = rgd.domesticState;

            if(DomesticState == DomesticStateType.Raft)
            {
                movement.useGravity = true;
            }

            if (!IsTamed)
            {
                SetNameTagEnabled(false);
            }
        }

        if(stateMachine_Domestic.currentState == carriedState)
        {
            carryScript.AbortCarry();
            DomesticState = DomesticStateType.Raft;
        }
    }

    /// <summary>
    /// For animals not tied to a spawner, it queues a create message carrying the carrier's
    /// steamID, or 0 when not carried, and the rare material index. On arrival, Deserialize starts
    /// the carry only if that ID is valid.
    /// </summary>
    public override void Serialize_CreateFromIDManager(List<Message_NetworkBehaviour> msgs)
    {
        base.Serialize_CreateFromIDManager(msgs);

        if (!ConnectedToSpawner)
        {
            msgs.Add(new Message_Domestic_Create(
                Messages.CreateDomestic,
                Network.NetworkIDManager,
                ObjectIndex,
                this, 
                carryScript.CarryingPlayer ? carryScript.CarryingPlayer.steamID.m_SteamID : 0));

            if (rareMaterialScript != null)
            {
                msgs.Add(
                new Message_RareMaterial(
                Messages.RareMaterial,
                Network.NetworkIDManager,
                ObjectIndex,
                rareMaterialScript));
            }
        }
    }

    public override void Serialize_Update()
    {
        base.Serialize_Update();
    }

    public override void Serialize_Update_Animal()
    {
        AddMessage(
            new Message_Domestic_Update(
                Messages.AINetworkBehaviourUpdate, 
                Network.NetworkIDManager, 
                stateMachine_Domestic, 
                ObjectIndex));
    }

    /// <summary>
    /// CreateDomestic tames through QuickTame and, if a valid carrier is found, starts the carry
    /// after 0.25 s. AINetworkBehaviourUpdate only records the parenting flag and then falls
    /// through to base.Deserialize. Every other listed message returns directly without reaching
    /// the base.
    /// </summary>
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        // NetworkBehaviour has been Deserialized.
        switch (msg.Type)
        {
            case Messages.CreateDomestic:
                Message_Domestic_Create msgCreate = msg as Message_Domestic_Create;

                if(msgCreate.isTamed)
                {
                    QuickTame();

                    if (msgCreate.SteamID.IsValid())
                    {
                        Network_Player player = ComponentManager<Dravelin_Network>.Value.GetPlayerFromID(msgCreate.SteamID);
                        if(player)
                        {
                            StartCoroutine(StartCarryDelayed(player, 0.25f));
                        }
                    }
                }
                else
                {
                    SetNameTagEnabled(false);
                }

                return false;

            case Messages.RareMaterial:
                Message_RareMaterial msgMaterial = msg as Message_RareMaterial;
                msgMaterial.RestoreMaterial(rareMaterialScript);
                return true;
                

            case Messages.AINetworkBehaviourUpdate:
                Message_Domestic_Update msgUpdate = msg as Message_Domestic_Update;
                // Records whether the update's position is local to lockedPivot, for
                // UpdateRemoteclient.
                isNetworkPositionLocal = msgUpdate.ParentedToRaft;
                break;

            case Messages.AnimalCaptured:
                Captured();
                return true;

            case Messages.StartCarryAIBehaviour:
                Message_NetworkBehaviour_ID_SteamID msgStartCarry = msg as Message_NetworkBehaviour_ID_SteamID;
                return StartCarry(Network.GetPlayerFromID(msgStartCarry.SteamID));

            case Messages.StopCarryAIBehaviour:
                Message_NetworkBehaviour_ID_SteamID msgStopCarry = msg as Message_NetworkBehaviour_ID_SteamID;
                return StopCarry(Network.GetPlayerFromID(msgStopCarry.SteamID));

            case Messages.QuickTameAnimal:
                QuickTame();
                return false;
        }

        return base.Deserialize(msg, remoteID);
    }

    #endregion
}

#region Messages

/// <summary>
/// Carries the rolled rare material index; -1 means the sender had no RareMaterial script.
/// </summary>
[System.Serializable]
public class Message_RareMaterial : Message_NetworkBehaviour_ID
{
    public int rareMaterialIndex;

    public Message_RareMaterial(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, RareMaterial rareMaterial) : base(type, behaviour, networkID_ObjectIndex)
    {
        if(rareMaterial != null)
        {
            rareMaterialIndex = (int)rareMaterial.randomizer.lastRandomizedIndex;
        }
        else
        {
            rareMaterialIndex = -1;
        }
    }

    /// <summary>
    /// Skips the -1 sentinel and a null target; otherwise it applies the same index that was rolled
    /// on the sender.
    /// </summary>
    public void RestoreMaterial(RareMaterial rareMaterial)
    {
        if(rareMaterialIndex != -1 && rareMaterial != null)
        {
            rareMaterial.AssignSpecificMaterial((uint)rareMaterialIndex);
        }
    }
}

/// <summary>
/// Sends the tamed flag alongside the base message's steamID, which holds the current carrier or 0.
/// </summary>
[System.Serializable]
public class Message_Domestic_Create : Message_NetworkBehaviour_ID_SteamID
{
    public bool isTamed;

    public Message_Domestic_Create(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, AI_NetworkBehaviour_Domestic domesticAnimal, ulong steamID) : base(type, behaviour, networkID_ObjectIndex, steamID)
    {
        isTamed = domesticAnimal.IsTamed;
    }
}

/// <summary>
/// Snapshots whether the resource behaviour's resource is ready when the message is built.
/// </summary>
[System.Serializable]
public class Message_Domestic_Resource_Create : Message_NetworkBehaviour_ID
{
    public bool isResourceReady;

    public Message_Domestic_Resource_Create(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, AI_NetworkBehaviour_Domestic_Resource resourceBehaviour) : base(type, behaviour, networkID_ObjectIndex)
    {
        isResourceReady = resourceBehaviour.Resource.IsReady;
    }
}

/// <summary>
/// The short public fields p and a are the stored data; ParentedToRaft and Anim_Starving are named
/// accessors over them.
/// </summary>
[System.Serializable]
public class Message_Domestic_Update : Message_Animal_Update
{
    public bool ParentedToRaft { get => p; set => p = value; }
    public bool Anim_Starving { get => a; set => a = value; }

    public bool p;
    public bool a;

    public Message_Domestic_Update(Messages type, MonoBehaviour_Network behaviour, AI_StateMachine_Animal stateMachine, uint networkID_ObjectIndex) : base(type, behaviour, networkID_ObjectIndex, stateMachine)
    {
        // Parenting decides the space of Position: local to the raft when parented to it, world
        // otherwise. The receiver stores ParentedToRaft as isNetworkPositionLocal to read it the
        // same way.
        ParentedToRaft = stateMachine.transform.ParentedToRaft();

        if (ParentedToRaft)
        {
            Position = new SerializableVector3(stateMachine.transform.localPosition);
        }
        else
        {
            Position = new SerializableVector3(stateMachine.transform.position);
        }

        // Copies the host animator's Starving bool, which OnDeserialize applies to the client's
        // animator after the base update.
        Anim_Starving = stateMachine.animController.GetBool("Starving");
    }

    public override void OnDeserialize(AI_StateMachine_Animal stateMachineAnimal)
    {
        base.OnDeserialize(stateMachineAnimal);

        stateMachineAnimal.animController.SetBool("Starving", Anim_Starving);
    }
}

#endregion
