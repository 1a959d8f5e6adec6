/*
 * Each player in a networked session has one of these on its player object. OnPlayerCreated works
 * out whether the player is the local one by Steam ID. It then caches the child components, builds
 * the chosen character model and moves the hand, clothing and camera holders onto its bones.
 * Finally it strips local-only parts from remote copies, or readies the controller and
 * first-person setup for the local one. The host numbers the player and its networked children
 * through SetIndexLocalPlayer, other callers supply numbers through SetIndexRemotePlayer, and
 * OnDestroy unregisters the same children. Serialize_Create and Serialize_Update queue outgoing
 * messages, and Deserialize routes each incoming message type to the component that handles it.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class Network_Player : MonoBehaviour_NetworkTick
{
	/// <summary>
	/// Set only in OnPlayerCreated, by comparing steamID with network.LocalSteamID. It is false
	/// until then, so InitializeComponents has to run after that comparison.
	/// </summary>
	private bool isLocalPlayer = false;

	private Dravelin_Network network;

	[HideInInspector]
	public CSteamID steamID;

	[Header("Components")]
	public TextMesh playerNameTextMesh;
	[SerializeField]
	private BillboardObject nameBillboard;
	/// <summary>
	/// leftHandParent and rightHandParent are moved onto the instantiated model's item holders in
	/// OnPlayerCreated, then zeroed and activated.
	/// </summary>
	public Transform playerPivot, leftHandParent, rightHandParent;
	[SerializeField]
	private Transform hatParent, chestParent, lLegParent, rLegParent;
	/// <summary>
	/// Overwritten in InitializeComponents with the FlightCamera found on the player camera, so the
	/// serialized value does not survive.
	/// </summary>
	public FlightCamera flightCamera;
	[HideInInspector]
	public RGD_Settings_Character characterSettings;
	[HideInInspector]
	public CanvasHelper canvas;
	public Animator cameraBobAnimator;

	public bool UsingNoclip
	{
		get
		{
			// Always false for remote players, whatever the flight camera's state.
			return IsLocalPlayer && flightCamera.enabled;
		}
	}

	private Sprite smallSteamProfile;//profile pic of player

	public Vector3 FeetPosition
	{
		get
		{
			// A point 0.8 units below the transform; for a transform at (0, 5, 0) this gives (0,
			// 4.2, 0).
			return transform.position + (Vector3.down * 0.8f);
		}
	}

	/// <summary>
	/// On remote players every non-null entry of localBehaviours and localObjects is destroyed. On
	/// the local player they are left as they are.
	/// </summary>
	public Behaviour[] localBehaviours;
	public GameObject[] localObjects;
	/// <summary>
	/// Indexed by characterSettings.ModelIndex, with 0 as the fallback, so the array needs at least
	/// one entry.
	/// </summary>
	public CharacterModelModifications[] modelPrefabs;
	/// <summary>
	/// The model instance built in OnPlayerCreated. PlayerHeadBone and SetHatParentToCamera read
	/// its bones.
	/// </summary>
	public CharacterModelModifications currentModel;
	public SO_CameraShaker shakerAsset;

	/// <summary>
	/// Static, so one value is shared by every Network_Player. Only the local player's
	/// InitializeComponents sets it, and it is null before that.
	/// </summary>
	private static Transform localPlayerCameraTransform = null;

	#region Properties

	public bool IsLocalPlayer
	{
		get
		{
			return this.isLocalPlayer;
		}
	}

	public Dravelin_Network Network
	{
		get
		{
			return this.network;
		}
		set
		{
			this.network = value;
		}
	}

	/// <summary>
	/// These cached references are filled once by InitializeComponents and exposed through
	/// properties that mostly have private setters.
	/// </summary>
	private Camera camera;
	private Camera handCamera;
	private Transform cameraTransform;
	private PersonController controller;
	private PlayerAnimator animator;
	private PlayerItemManager playerItemManager;
	private BlockCreator blockCreator;
	private ZiplinePlayer ziplinePlayer;
	private PlayerNetworkManager playerNetworkManager;
	private Player playerScript;
	private BedComponent bedComponent;
	private PlayerStats stats;
	private PlantManager plantManager;
	private CookingStandManager cookingStandManager;
	private StorageManager storageManager;
	private RessurectComponent ressurectComponent;
	private BlueprintComponent blueprintComponent;
	private CarryingComponent carryingComponent;
	private PlayerInventory inventory;
	private Pickup pickupScript;
	private Axe axeScript;
	private Hammer hammerScript;
	private Paddle paddleScript;
	private SharkBaitThrower sharkBaitThrower;
	private PaintBrush paintBrush;
	private PlayerEquipment playerEquipment;
	private BeachBallThrower beachBallThrower;
	private ThrowableComponent_Bow bow;
	private Shovel shovel;
	private Firework_Hand fireworkHand;
	private NoteBookUI noteBookUI;
	private MovementDeltaTracker movementDeltaTracker;
	private Unstuck_Tracker unstuckTracker;

	public static Transform LocalPlayerCameraTransform
	{
		get
		{
			return localPlayerCameraTransform;
		}
		private set
		{
			localPlayerCameraTransform = value;
		}
	}

	public Camera Camera
	{
		get
		{
			return camera;
		}
		private set
		{
			camera = value;
		}
	}

	public Camera HandCamera
	{
		get
		{
			return handCamera;
		}
		private set
		{
			handCamera = value;
		}
	}

	public Transform CameraTransform
	{
		get
		{
			return cameraTransform;
		}
		private set
		{
			cameraTransform = value;
		}
	}

	public Transform PlayerHeadBone
	{
		get
		{
			// Reads currentModel directly, so it is only usable after OnPlayerCreated has
			// instantiated the model.
			return currentModel.headBone;
		}
	}


	public PersonController PersonController
	{
		get
		{
			return controller;
		}
		private set
		{
			controller = value;
		}
	}

	public PlayerAnimator Animator
	{
		get
		{
			return animator;
		}
		private set
		{
			animator = value;
		}
	}

	public PlayerItemManager PlayerItemManager
	{
		get
		{
			return playerItemManager;
		}
		private set
		{
			playerItemManager = value;
		}
	}

	public BlockCreator BlockCreator
	{
		get
		{
			return blockCreator;
		}
		private set
		{
			blockCreator = value;
		}
	}

	public ZiplinePlayer ZiplinePlayer
	{
		get
		{
			return ziplinePlayer;
		}
		private set
		{
			ziplinePlayer = value;
		}
	}

	public PlayerNetworkManager PlayerNetworkManager
	{
		get
		{
			return playerNetworkManager;
		}
		private set
		{
			playerNetworkManager = value;
		}
	}

	public Player PlayerScript
	{
		get
		{
			return playerScript;
		}
		private set
		{
			playerScript = value;
		}
	}

	public BedComponent BedComponent
	{
		get
		{
			return bedComponent;
		}
		private set
		{
			bedComponent = value;
		}
	}

	public PlayerStats Stats
	{
		get
		{
			return stats;
		}
		private set
		{
			stats = value;
		}
	}

	public PlantManager PlantManager
	{
		get
		{
			return plantManager;
		}
		private set
		{
			plantManager = value;
		}
	}

	public CookingStandManager CookingStandManager
	{
		get
		{
			return cookingStandManager;
		}
		private set
		{
			cookingStandManager = value;
		}
	}

	public StorageManager StorageManager
	{
		get
		{
			return storageManager;
		}
		private set
		{
			storageManager = value;
		}
	}

	public RessurectComponent RessurectComponent
	{
		get
		{
			return ressurectComponent;
		}
		private set
		{
			ressurectComponent = value;
		}
	}

	public BlueprintComponent BlueprintComponent
	{
		get
		{
			return blueprintComponent;
		}
		private set
		{
			blueprintComponent = value;
		}
	}

	public CarryingComponent CarryingComponent
	{
		get
		{
			return carryingComponent;
		}
		private set
		{
			carryingComponent = value;
		}
	}

	/// <summary>
	/// The only component property with a public setter. InitializeComponents fills it from
	/// ComponentManager, so local and remote players alike get that same shared instance.
	/// </summary>
	public PlayerInventory Inventory
	{
		get
		{
			return inventory;
		}
		set
		{
			inventory = value;
		}
	}

	public Pickup PickupScript
	{
		get
		{
			return pickupScript;
		}
		private set
		{
			pickupScript = value;
		}
	}

	public Axe AxeScript
	{
		get
		{
			return axeScript;
		}
		private set
		{
			axeScript = value;
		}
	}

	public Hammer HammerScript
	{
		get
		{
			return hammerScript;
		}
		private set
		{
			hammerScript = value;
		}
	}

	public Paddle PaddleScript
	{
		get
		{
			return paddleScript;
		}
		private set
		{
			paddleScript = value;
		}
	}

	public SharkBaitThrower SharkBaitThrower
	{
		get
		{
			return sharkBaitThrower;
		}
		private set
		{
			sharkBaitThrower = value;
		}
	}

	public PaintBrush PaintBrush
	{
		get
		{
			return paintBrush;
		}
		private set
		{
			paintBrush = value;
		}
	}

	public PlayerEquipment PlayerEquipment
	{
		get
		{
			return playerEquipment;
		}
		private set
		{
			playerEquipment = value;
		}
	}

	public BeachBallThrower BeachBallThrower
	{
		get
		{
			return beachBallThrower;
		}
		private set
		{
			beachBallThrower = value;
		}
	}

	public ThrowableComponent_Bow Bow
	{
		get
		{
			return bow;
		}
		private set
		{
			bow = value;
		}
	}

	public Shovel ShovelScript
	{
		get
		{
			return shovel;
		}
		private set
		{
			shovel = value;
		}
	}

	public Firework_Hand FireworkHand
	{
		get
		{
			return fireworkHand;
		}
		private set
		{
			fireworkHand = value;
		}
	}

	public NoteBookUI NoteBookUI
	{
		get
		{
			return noteBookUI;
		}
		private set
		{
			noteBookUI = value;
		}
	}

	public MovementDeltaTracker MovementDeltaTracker
	{
		get
		{
			return movementDeltaTracker;
		}
		private set
		{
			movementDeltaTracker = value;
		}
	}

	public Unstuck_Tracker UnstuckTracker
	{
		get
		{
			return unstuckTracker;
		}
		private set
		{
			unstuckTracker = value;
		}
	}

	#endregion Properties

	/// <summary>
	/// Called every time this network player is created with its initial games state.
	/// </summary>
	private void InitializeComponents()
	{
		// Camera is looked up first because CameraTransform and flightCamera are read from it.
		// Passing true to the lookups finds components on inactive children too.
		Camera = GetComponentInChildren<Camera>(true);
		CameraTransform = Camera.transform;
		PersonController = GetComponent<PersonController>();
		Animator = GetComponentInChildren<PlayerAnimator>(true);
		PlayerItemManager = GetComponentInChildren<PlayerItemManager>(true);
		BlockCreator = GetComponentInChildren<BlockCreator>(true);
		PlayerNetworkManager = GetComponentInChildren<PlayerNetworkManager>(true);
		BedComponent = GetComponentInChildren<BedComponent>(true);
		CookingStandManager = GetComponentInChildren<CookingStandManager>(true);
		StorageManager = GetComponentInChildren<StorageManager>(true);
		PlantManager = GetComponentInChildren<PlantManager>(true);
		RessurectComponent = GetComponentInChildren<RessurectComponent>(true);
		BlueprintComponent = GetComponentInChildren<BlueprintComponent>(true);
		CarryingComponent = GetComponentInChildren<CarryingComponent>(true);
		AxeScript = GetComponentInChildren<Axe>(true);
		HammerScript = GetComponentInChildren<Hammer>(true);
		PaddleScript = GetComponentInChildren<Paddle>(true);
		SharkBaitThrower = GetComponentInChildren<SharkBaitThrower>(true);
		PaintBrush = GetComponentInChildren<PaintBrush>(true);
		PlayerEquipment = GetComponentInChildren<PlayerEquipment>(true);
		BeachBallThrower = GetComponentInChildren<BeachBallThrower>(true);
		ZiplinePlayer = GetComponentInChildren<ZiplinePlayer>(true);
		Bow = GetComponentInChildren<ThrowableComponent_Bow>(true);
		FireworkHand = GetComponentInChildren<Firework_Hand>(true);
		PlayerScript = GetComponent<Player>();
		Stats = GetComponent<PlayerStats>(); 
		PickupScript = GetComponent<Pickup>();
		// Not searched on this object; it is read from the global ComponentManager slot.
		Inventory = ComponentManager<PlayerInventory>.Value;
		flightCamera = Camera.GetComponent<FlightCamera>();
		// This lookup and the next two omit the include-inactive flag, so a NoteBookUI on an
		// inactive child would not be found.
		noteBookUI = GetComponentInChildren<NoteBookUI>();
		movementDeltaTracker = GetComponent<MovementDeltaTracker>();
		unstuckTracker = GetComponent<Unstuck_Tracker>();

		if (IsLocalPlayer)
		{
			// Only the local player publishes itself, its Player and its PlayerEquipment as global
			// singletons, along with the static camera transform.
			ComponentManager<Player>.Value = GetComponent<Player>();
			ComponentManager<Network_Player>.Value = this;
			ComponentManager<PlayerEquipment>.Value = GetComponentInChildren<PlayerEquipment>();
			LocalPlayerCameraTransform = CameraTransform;
		}
	}

	void Start()
	{
		// Paired with the unsubscribe in OnDestroy, so a destroyed player stops receiving world
		// shifts.
		WorldShiftManager.OnWorldShift += OnWorldShift;
		canvas = ComponentManager<CanvasHelper>.Value;
	}

	private void Update()
	{
		// Remote copies do nothing here. Only the local player drives its own network tick.
		if (IsLocalPlayer)
		{
			 UpdateNetworkTick();

			// Shift+L teaches every recipe instantly when cheats are allowed. If they are not, the
			// early return ends this Update call.
			if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.L))
			{
				if(!Cheat.AllowCheatsForLocalPlayer())
				{
					return;
				}

				ComponentManager<Inventory_ResearchTable>.Value.LearnAllRecipesInstantly();
			}
		}
	}

	/// <summary>
	/// Undoes the registration done by the SetIndex methods. Each ID component, this one included,
	/// is removed from NetworkUpdateManager if it is a MonoBehaviour_Network, and from
	/// NetworkIDManager otherwise.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		WorldShiftManager.OnWorldShift -= OnWorldShift;
		NetworkUpdateManager.RemoveBehaviour(this);

		MonoBehaviour_ID_Network[] id_behaviours = GetComponentsInChildren<MonoBehaviour_ID_Network>(true);

		foreach (MonoBehaviour_ID_Network id in id_behaviours)
		{
			if(id is MonoBehaviour_Network)
			{
				NetworkUpdateManager.RemoveBehaviour(id as MonoBehaviour_Network);
			}
			else
			{
				NetworkIDManager.RemoveNetworkID(id);
			}
		}
	}

	/// <summary>
	/// Entry point for a newly spawned player. The order matters: identity first, then the
	/// component cache (which needs isLocalPlayer), then the model, bone attachments, camera and
	/// the local or remote specific setup.
	/// </summary>
	public void OnPlayerCreated(Dravelin_Network network, CSteamID steamID, RGD_Settings_Character characterSettings)
	{
		this.characterSettings = characterSettings;
		this.network = network;
		this.steamID = steamID;
		if (steamID == network.LocalSteamID)
		{
			this.isLocalPlayer = true;
		}
		else
		{
			this.isLocalPlayer = false;
		}

		InitializeComponents();

		// The chained assignment gives the floating name text and the GameObject the same
		// character name.
		playerNameTextMesh.text = transform.name = characterSettings.Name;

		transform.SetParent(GameManager.Singleton.lockedPivot);

		int modelIndex = characterSettings.ModelIndex;

		// An out-of-range index falls back to the first prefab. For example, ModelIndex 5 with
		// three prefabs, or ModelIndex -1, both use index 0.
		if (characterSettings.ModelIndex < 0 || characterSettings.ModelIndex >= modelPrefabs.Length)
		{
			modelIndex = 0;
		}
		currentModel = Instantiate(modelPrefabs[modelIndex], Animator.transform);
		// The chained assignment sets both local position and local rotation to zero, so the model
		// sits exactly on the Animator's transform.
		currentModel.transform.localPosition = currentModel.transform.localEulerAngles = Vector3.zero;

		// Each holder is parented to a model bone, zeroed and then activated, so anything attached
		// to it follows the animated skeleton.
		leftHandParent.SetParent(currentModel.leftHandItemHolder);
		leftHandParent.localPosition = leftHandParent.localEulerAngles = Vector3.zero;
		leftHandParent.gameObject.SetActive(true);
		rightHandParent.SetParent(currentModel.rightHandItemHolder);
		rightHandParent.localPosition = rightHandParent.localEulerAngles = Vector3.zero;
		rightHandParent.gameObject.SetActive(true);

		hatParent.SetParent(currentModel.headBone);
		hatParent.localPosition = hatParent.localEulerAngles = Vector3.zero;
		hatParent.gameObject.SetActive(true);

		chestParent.SetParent(currentModel.chestBone);
		chestParent.localPosition = chestParent.localEulerAngles = Vector3.zero;
		chestParent.gameObject.SetActive(true);

		lLegParent.SetParent(currentModel.lLegBone);
		lLegParent.localPosition = lLegParent.localEulerAngles = Vector3.zero;
		lLegParent.gameObject.SetActive(true);

		rLegParent.SetParent(currentModel.rLegBone);
		rLegParent.localPosition = rLegParent.localEulerAngles = Vector3.zero;
		rLegParent.gameObject.SetActive(true);

		// The loop runs for every player, but entity colliders are only destroyed on the local
		// player's model.
		for (int i = 0; i < currentModel.entityColliders.Length; i++)
		{
			if(IsLocalPlayer)
			{
				Destroy(currentModel.entityColliders[i].gameObject);
			}
		}

		// The camera is moved into the model's camera holder, and Rebind makes the Animator pick
		// up the newly instantiated skeleton.
		CameraTransform.SetParent(currentModel.cameraHolder);
		CameraTransform.localPosition = CameraTransform.localEulerAngles = Vector3.zero;

		Animator.anim.Rebind();

		// Remote copy: local-only behaviours and objects are destroyed and the Camera reference is
		// cleared. Its transform is untagged so tag-based lookups skip it, and movement is enabled
		// at once so network updates can drive it.
		if (IsLocalPlayer == false)
		{
			for (int i = 0; i < localBehaviours.Length; i++)
			{
				if(localBehaviours[i] != null)
				{
					Destroy(localBehaviours[i]);
				}
			}
			for (int i = 0; i < localObjects.Length; i++)
			{
				GameObject currentGO = localObjects[i];
				if (currentGO != null)
				{
					Destroy(currentGO);
				}
			}

			Camera = null;
			CameraTransform.tag = "Untagged";

			PersonController.enabled = true;
			PersonController.IsMovementFree = true;

			// The name tag's billboard target is set after 0.5 s, and the tag's visibility follows
			// the general settings.
			StartCoroutine(SetBillboardTarget(0.5f));
			SetNameTagVisibility(GeneralSettingsBox.ShowNameTag);
		}
		else
		{
			// The local controller is only enabled after all landmarks are loaded plus 0.5 s (see
			// ActivateController).
			StartCoroutine(ActivateController(0.5f));

			gameObject.layer = LayerMask.NameToLayer("LocalPlayer");

			EZCameraShake.CameraShaker.Instance = GetComponentInChildren<EZCameraShake.CameraShaker>(true);
			// Found by child name; CameraTransform needs a child called "HandCamera" with a Camera
			// on it.
			HandCamera = CameraTransform.Find("HandCamera").GetComponent<Camera>();

			// The local player never shows its own name tag, so the tag's parent object is removed
			// outright.
			Destroy(playerNameTextMesh.transform.parent.gameObject);


			// Mesh and skinned renderers under both hands and the hat are gathered, including
			// inactive ones, and their shadow casting is switched off.
			List<Renderer> r = new List<Renderer>();

			r.AddRange(rightHandParent.GetComponentsInChildren<MeshRenderer>(true));
			r.AddRange(rightHandParent.GetComponentsInChildren<SkinnedMeshRenderer>(true));
			r.AddRange(leftHandParent.GetComponentsInChildren<MeshRenderer>(true));
			r.AddRange(leftHandParent.GetComponentsInChildren<SkinnedMeshRenderer>(true));
			r.AddRange(hatParent.GetComponentsInChildren<MeshRenderer>(true));
			r.AddRange(hatParent.GetComponentsInChildren<SkinnedMeshRenderer>(true));

			for (int i = 0; i < r.Count; i++)
			{
				r[i].shadowCastingMode = ShadowCastingMode.Off;
			}


		}

		// Only the host creates fresh indices here. SetIndexRemotePlayer is the path that applies
		// indices supplied from outside.
		if(Dravelin_Network.IsHost)
		{
			SetIndexLocalPlayer();
		}

		SetSmallSteamProfile();
		GetComponent<PlayerFOVManager>().Initialize();
	}

	/// <summary>
	/// Sets the small steam avatar of this player as its profile sprite
	/// </summary>
	public void SetSmallSteamProfile()
	{
		// Cached so that GetSmallSteamProfile returns the stored sprite without fetching it again.
		smallSteamProfile = Helper.GetSmallSteamAvatarFromID(steamID);
	}

	/// <summary>
	/// Gets the small steam profile of this player
	/// </summary>
	/// <returns>Returns the small steam profile of this player</returns>
	public Sprite GetSmallSteamProfile()
	{
		return this.smallSteamProfile;
	}

	/// <summary>
	/// Sets the object index of the local player (including all children) including all network id's of the player
	/// </summary>
	public void SetIndexLocalPlayer()
	{
		// this is moved to the front of the list so it is numbered first. Stats then copies this
		// object's index.
		List<MonoBehaviour_ID_Network> id_behaviours = GetComponentsInChildren<MonoBehaviour_ID_Network>(true).ToList();
		id_behaviours.Remove(this);
		id_behaviours.Insert(0, this);

		foreach (MonoBehaviour_ID_Network id in id_behaviours)
		{
			// Several ID components can share a GameObject, and each iteration overwrites the
			// name, so such an object ends up named after the last one visited.
			id.transform.name = id.GetType() + ", " + characterSettings.Name;

			// Every ID component gets its own object index from SaveAndLoad. Network behaviours
			// also get a behaviour index and are registered with NetworkUpdateManager, and the
			// rest go to NetworkIDManager.
			id.ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();

			if(id is MonoBehaviour_Network)
			{
				(id as MonoBehaviour_Network).BehaviourIndex = NetworkUpdateManager.GetUniqueBehaviourIndex();
				NetworkUpdateManager.AddBehaviour(id as MonoBehaviour_Network);
			}
			else
			{
				NetworkIDManager.AddNetworkID(id);
			}
		}

		Stats.ObjectIndex = ObjectIndex;
	}

	/// <summary>
	/// Sets the object index of the remote player (including all children) including all network id's of the player
	/// </summary>
	/// <param name="objectIndex">The object index to set</param>
	/// <param name="behaviourIndex">The behaviour index to set</param>
	public void SetIndexRemotePlayer(uint objectIndex, uint behaviourIndex)
	{
		// Numbers the children in a contiguous block after the given values. The object counter
		// advances for every child, but the behaviour counter only for network behaviours.
		ObjectIndex = objectIndex;
		BehaviourIndex = behaviourIndex;
		NetworkUpdateManager.AddBehaviour(this);

		MonoBehaviour_ID_Network[] id_behaviours = GetComponentsInChildren<MonoBehaviour_ID_Network>(true);

		// Example: with objectIndex 100 and behaviourIndex 20, and children this, A (network), B
		// (ID only), C (network), the result is A = 101/21, B = 102 and C = 103/22.
		uint currentObjectIndex = objectIndex + 1;
		uint currentBehaviourIndex = behaviourIndex + 1;

		foreach (MonoBehaviour_ID_Network id in id_behaviours)
		{
			id.transform.name = id.GetType() + ", " + characterSettings.Name;

			// this was already numbered and registered above, so it is skipped here; only its name
			// is rewritten.
			if(id != this)
			{
				id.ObjectIndex = currentObjectIndex++;


				if (id is MonoBehaviour_Network)
				{
					(id as MonoBehaviour_Network).BehaviourIndex = currentBehaviourIndex++;
					NetworkUpdateManager.AddBehaviour(id as MonoBehaviour_Network);
				}
				else
				{
					NetworkIDManager.AddNetworkID(id);
				}
			}
		}

		stats.ObjectIndex = ObjectIndex;
	}

	/// <summary>
	/// Sends a p2p message to the host of the current game
	/// </summary>
	/// <param name="message">The message to send</param>
	/// <param name="sendType">How to send the message. Reliable or unreliable.</param>
	/// <param name="channel">What channel to send the message on</param>
	public void SendP2P(Message message, EP2PSend sendType, NetworkChannel channel)
	{
		// The message is always addressed to Network.HostID, whichever machine calls this.
		Network.SendP2P(Network.HostID, message, sendType, channel);
	}

	/// <summary>
	/// Sets the player to a valid spawn point
	/// </summary>
	public void SetToValidSpawnPoint()
	{
		// Remote players are ignored. The local one is checked 3 s later, with Invoke looking the
		// method up by its string name, so renaming SetToValidSpawnPointLate breaks this call.
		if(!IsLocalPlayer)
		{
			return;
		}
		else
		{
			Invoke("SetToValidSpawnPointLate", 3.0f);
		}
	}
	private void SetToValidSpawnPointLate()
	{
		// Only acts while the player uses the water controller. Being inside any region cancels
		// the teleport.
		if (PersonController.controllerType == ControllerType.Water)
		{
			List<Region> regions_belonging_to_me = RegionManager.GetRegionsFromPosition(transform.position);
			if (regions_belonging_to_me != null && regions_belonging_to_me.Count > 0)
			{
				Debug.Log("Teleporting player to Raft was canceled because player was within a region");
				return;
			}

			float distance = Vector3.Distance(transform.position, GameManager.Singleton.buoyancyPivot.position);

			// The player is only moved back when more than 100 units from buoyancyPivot. At 150
			// units they are teleported; at 80 nothing happens.
			if (distance > 100f)
			{
				Debug.Log("Teleporting player to Raft since distance is greater then 100. Distance = " + distance);
				SetToWalkableBlockPosition();
			}
		}
	}

	public void SetToWalkableBlockPosition()
	{
		// Switches to the ground controller before moving, so the player lands in walking mode.
		if(PersonController.controllerType != ControllerType.Ground)
		{
			PersonController.SwitchControllerType(ControllerType.Ground);
		}

		List<Block> placedBlocks = BlockCreator.GetPlacedBlocks();

		// Takes the first walkable block in list order and places the player 2 units along that
		// block's up axis. If no block is walkable the position stays the same, but MakeUnStuck
		// still runs.
		for (int i = 0; i < placedBlocks.Count; i++)
		{
			if (placedBlocks[i].IsWalkable())
			{
				transform.position = placedBlocks[i].transform.position + (placedBlocks[i].transform.up * 2.0f);
				break;
			}
		}

		PlayerScript.MakeUnStuck();
	}

	public void SetNameTagVisibility(bool visible)
	{
		// The local player has no name tag (it was destroyed in OnPlayerCreated), and missing text
		// or parent objects are tolerated.
		if(IsLocalPlayer || playerNameTextMesh == null || playerNameTextMesh.transform.parent == null)
		{
			return;
		}
		playerNameTextMesh.transform.parent.gameObject.SetActive(visible);
	}

	public void SetHatParentToCamera(bool value)
	{
		if(hatParent == null || currentModel == null)
		{
			return;
		}

		// Attaching to the camera keeps the head bone's current world position, expressed in
		// camera space, and uses a fixed (0, 0, -90) rotation. Passing false puts the hat back on
		// the head bone with a zero offset.
		if(value)
		{
			hatParent.SetParentSafe(CameraTransform);
			hatParent.localPosition = CameraTransform.InverseTransformPoint(currentModel.headBone.position);
			hatParent.localEulerAngles = new Vector3(0, 0, -90);
		}
		else
		{
			hatParent.SetParentSafe(currentModel.headBone);
			hatParent.localEulerAngles = hatParent.localPosition = Vector3.zero;
		}
	}

	public void HandleInitialAnimationValues(Message_Player_Create msg)
	{
		// Runs on CoroutineManager's singleton rather than on this object, with a 2 s delay before
		// the animation is applied.
		CoroutineManager.Singleton.AddCoroutine(HandleInitialAnimationDelayed(msg, 2.0f));
	}
	private IEnumerator HandleInitialAnimationDelayed(Message_Player_Create msg, float delay)
	{
		yield return new WaitForSeconds(delay);

		if(msg == null)
		{
			yield break;
		}

		if(Animator == null || Animator.anim == null)
		{
			yield break;
		}

		// Only two outcomes: the instrument-playing pose when the message says so, otherwise idle.
		Animator.SetAnimation(msg.Anim_UsingInstrument ? PlayerFullBodyAnimation.PLAYING_INSTRUMENT : PlayerFullBodyAnimation.IDLE);
	}

	/// <summary>
	/// Gets called when the world has been shifted.
	/// </summary>
	private void OnWorldShift(Vector3 shift)
	{
		// Players parented to the raft move with the raft and are not shifted themselves. Everyone
		// else is moved back by the shift.
		if(PersonController.HasRaftAsParent == false)
		{
			transform.position -= shift;

			// Remote players also get their network position reset, so network-driven movement
			// continues from the shifted spot.
			if(!IsLocalPlayer)
			{
				PersonController.SetNetworkPosition(transform.position);
			}
		}
	}

	/// <summary>
	/// Re-enables the controller to be able to move again
	/// </summary>
	/// <param name="timeDelay">The time delay until the controller will be set move-able again</param>
	IEnumerator ActivateController(float timeDelay)
	{
		// Polls once per frame until all landmarks are loaded, then waits the extra delay before
		// freeing movement.
		while(Dravelin_Network.IsAllLandmarksLoaded == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(timeDelay);

		this.PersonController.IsMovementFree = true;
		this.PersonController.enabled = true;
	}

	/// <summary>
	/// Sets the target for the billboard script so the nametag faces the local player
	/// </summary>
	/// <param name="timeDelay">How long to wait until setting the target.</param>
	IEnumerator SetBillboardTarget(float timeDelay)
	{
		yield return new WaitForSeconds(timeDelay);

		// Logs a warning and leaves the billboard untouched if the local player cannot be found
		// yet.
		Network_Player local = this.network.GetLocalPlayer();

		if(local == null)
		{
			Debug.LogWarning("Could not set billboard target because local player was not found", this.gameObject);
		}
		else
		{
			nameBillboard.SetTarget(Network.GetLocalPlayer().CameraTransform);
		}
	}

	public PickupItem GetMineableItemAtCursor()
	{
		// The raycast reaches 1.25 × Player.UseDistance against the item mask. Only hits tagged
		// "PickupHook" count, and anything else returns null.
		bool hitRock = Helper.HitAtCursor(out RaycastHit hit, Player.UseDistance * 1.25f, LayerMasks.MASK_Item);

		if (hitRock)
		{
			if (hit.transform.tag == "PickupHook")
			{
				return hit.transform.GetComponent<PickupItem>();
			}
		}

		return null;
	}

	public override void Serialize_Create()
	{
		// The player message is queued before the equipment message.
		this.AddMessage(new Message_Player_Create(Messages.CreatePlayer, this));
		this.AddMessage(new Message_Equipment_Create(Messages.Equipment_Create, this, PlayerEquipment));
	}

	public override void Serialize_Update()
	{
		// Queued on each update serialization, carrying this player's movement and animation
		// state.
		this.AddMessage(new Message_Player_Update(Messages.Update, this, this));
	}

	/// <summary>
	/// Dispatches on msg.Type. Each case returns its handler's outcome; cases ending in break, and
	/// any unmatched type, return false.
	/// </summary>
	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
			#region Update

			case Messages.Update:
				Message_Player_Update msgU = msg as Message_Player_Update;

				// Movement and animation updates are ignored while this player is being carried.
				if(RessurectComponent.BeingCarried == false)
				{
					PersonController.SetNetworkProperties(msgU);
					Animator.SetNetworkProperties(msgU);
				}

				// The host passes the update on unreliably to every other peer except the one it
				// came from.
				if (Dravelin_Network.IsHost)
				{
					network.RPCExclude(msgU, Target.Other, remoteID, EP2PSend.k_EP2PSendUnreliable, NetworkChannel.Channel_Game);
				}

				return false;

			#endregion Update
			#region Respawn

			case Messages.Respawn_Complete:
				PlayerScript.OnRespawnComplete();

				return true;

			// A carried player is first released by whoever carries them, then respawns at the bed
			// BedManager finds closest.
			case Messages.Respawn_Start:
				if (RessurectComponent.BeingCarried)
				{
					RessurectComponent.CarriedByPlayer.RessurectComponent.StopCarryingPlayer(false);
				}

				PlayerScript.StartRespawn(BedManager.FindClosestBedToPlayer(this));
				return true;

			#endregion Respawn
			#region Bed

			case Messages.Bed_Enter:
				Message_Bed_Enter bedMessageEnter = msg as Message_Bed_Enter;

				return BedComponent.Sleep(BedManager.GetBedFromIndex(bedMessageEnter.bedObjectIndex));

			case Messages.Bed_Exit:
				return BedComponent.StopSleep();

			#endregion Bed
			#region Player Killed

			case Messages.PlayerKilled:
				PlayerScript.Kill();
				return true;

			#endregion Player Killed
			#region Ressurect

			case Messages.RessurectComponent_StartCarry:

				Message_NetworkBehaviour_SteamID msgSteamID = msg as Message_NetworkBehaviour_SteamID;

				// If the Steam ID does not match a known player, the result is false. The host
				// also requires CanCarryPlayer to pass, while clients accept the carry as sent.
				Network_Player player = Network.GetPlayerFromID(msgSteamID.SteamID);

				if (player != null)
				{
					if((Dravelin_Network.IsHost == false) || (Dravelin_Network.IsHost == true && RessurectComponent.CanCarryPlayer(player)))
					{
						return RessurectComponent.StartCarryingPlayer(player);
					}
				}

				return false;

			case Messages.RessurectComponent_StopCarry:
				RessurectComponent.StopCarryingPlayer(true);
				return true;

			case Messages.RessurectComponent_PlaceInBed:

				Message_Bed_Enter bedMessageEnter2 = msg as Message_Bed_Enter;

				return RessurectComponent.PlaceInBed(BedManager.GetBedFromIndex(bedMessageEnter2.bedObjectIndex));

			#endregion Ressurect
			#region PaintBlock

			case Messages.PaintBlock:
				Message_PaintBlock msgPaint = msg as Message_PaintBlock;

				// The block is found by a linear search of placed blocks by ObjectIndex. If it is
				// not found, the case breaks and returns false. The last argument is true only on
				// clients.
				Block blockToPaint = global::BlockCreator.GetPlacedBlocks().Find(b => b.ObjectIndex == msgPaint.boi);

				if (blockToPaint != null)
				{
					return PaintBrush.PaintBlock(blockToPaint, msgPaint.LocalLockedPivotPosition, ColorPicker.GetColorFromUniqueIndex(msgPaint.ci), ColorPicker.GetColorFromUniqueIndex(msgPaint.pci), msgPaint.ps, msgPaint.pi, Dravelin_Network.IsHost == false);
				}

				break;

			#endregion PaintBlock
			#region Item Interaction

			case Messages.Consume:
				Message_Consume msgConsume = msg as Message_Consume;

				Item_Base consumedItem = ItemManager.GetItemByIndex(msgConsume.edibleItemIndex);
				Stats.Consume(consumedItem);

				return true;

			case Messages.AxeHit:
				Message_AxeHit msgAxeHit = msg as Message_AxeHit;

				// The hit effect is always played. A negative tree index means no tree was hit,
				// and the case returns true.
				axeScript.PlayEffect(transform.parent, msgAxeHit.HitPoint, msgAxeHit.HitNormal);

				if (msgAxeHit.treeObjectIndex >= 0)
				{
					PickupItem_Networked tree = NetworkIDManager.GetNetworkIDFromObjectIndex<PickupItem_Networked>((uint)msgAxeHit.treeObjectIndex);

					if (tree != null)
					{
						var harvestableTree = tree.GetComponent<HarvestableTree>();

						if (harvestableTree != null)
						{
							// Harvested items go to the inventory only when this is the local
							// player; remote copies pass null. A missing tree or HarvestableTree
							// returns false.
							return harvestableTree.Harvest(IsLocalPlayer ? Inventory : null);
						}
					}

					return false;
				}

				return true;

			case Messages.Axe_RemoveBlock:
				Message_BlockCreator_RemoveBlock msgAxeRemove = msg as Message_BlockCreator_RemoveBlock;

				Block blockToAxe = global::BlockCreator.GetPlacedBlocks().Find(b => b.ObjectIndex == msgAxeRemove.blockObjectIndex);

				return blockToAxe != null && this.AxeScript.DestroyBlock(blockToAxe);

			case Messages.Shark_Bait:
				Message_SharkBait msgSharkBait = msg as Message_SharkBait;

				// The host creates the bait's object index and writes it into the message itself.
				// Clients take the index from the message. Both then add the bait to the
				// placed-block list.
				if (Dravelin_Network.IsHost)
				{
					SharkBaitThrower.currentSharkBait.ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
					msgSharkBait.sharkBaitObjectIndex = SharkBaitThrower.currentSharkBait.ObjectIndex;
				}
				else
				{
					SharkBaitThrower.currentSharkBait.ObjectIndex = msgSharkBait.sharkBaitObjectIndex;
				}

				global::BlockCreator.GetPlacedBlocks().Add(SharkBaitThrower.currentSharkBait);
				return true;

			case Messages.Paddle:
				Message_Paddle msgPaddle = msg as Message_Paddle;
				PaddleScript.PaddlePaddle(msgPaddle.Position, msgPaddle.Direction, msgPaddle.paddleForce);
				return true;

			// Equipment state is applied, but break makes the case return false.
			case Messages.Equipment_Create:
				PlayerEquipment.HandleCreateMessage(msg as Message_Equipment_Create);

				break;

			case Messages.Equipment_Equip:
				Message_Equipment es = msg as Message_Equipment;
				Network_Player player1 = Network.GetPlayerFromID(es.SteamID);

				// The change is skipped when the message's Steam ID belongs to the local player,
				// and the case then returns false.
				if (player1.IsLocalPlayer == false)
				{
					return PlayerEquipment.EquipItemNetwork(es.equipmentIndex);
				}

				return false;

			case Messages.Equipment_UnEquip:
				Message_Equipment es1 = msg as Message_Equipment;
				Network_Player player2 = Network.GetPlayerFromID(es1.SteamID);

				if (player2.IsLocalPlayer == false)
				{
					return PlayerEquipment.UnEquipItemNetwork(es1.equipmentIndex);
				}

				return false;

			case Messages.Blueprint_Switch:
				Message_Item msgItemBlueprint = msg as Message_Item;

				blueprintComponent.SetBlueprint(msgItemBlueprint);

				return true;

			case Messages.Shovel_Use:
				return this.ShovelScript.ChannelItem();
			#endregion Item Interaction

			#region Research Table
			case Messages.ResearchBlueprint:
				Message_ResearchTable_ResearchOrLearn msgUseItem = msg as Message_ResearchTable_ResearchOrLearn;
				Inventory_ResearchTable researchTable = ComponentManager<Inventory_ResearchTable>.Value;
				if(researchTable != null)
				{
					bool researchResult = researchTable.ResearchBlueprint(ItemManager.GetItemByIndex(msgUseItem.itemIndex));
					// Returns true only on the host, and only when the research succeeded.
					return Dravelin_Network.IsHost && researchResult;
				}
				return false;
			case Messages.ResearchTable_Learn:
				Message_ResearchTable_ResearchOrLearn msgLearn = msg as Message_ResearchTable_ResearchOrLearn;
				Item_Base learnItem = ItemManager.GetItemByIndex(msgLearn.itemIndex);
				// An unknown item index gives false without touching the research table.
				if(learnItem != null)
				{
					Inventory_ResearchTable research = ComponentManager<Inventory_ResearchTable>.Value;
					return research.LearnItem(learnItem, msgLearn.SteamID);
				}
				return false;
			#endregion

			#region Zipline
			case Messages.ZiplineAttach:
				// Only remote copies attach. A missing path, or a connection whose path is not a
				// MeshPath_Zipline, attaches to null. The case returns true either way.
				if (!isLocalPlayer)
				{
					Message_Zipline_Attach m = (Message_Zipline_Attach)msg;
					if (m.rgdMeshPath == null)
					{
						ZiplinePlayer.AttachToZipline(null);
					}
					else
					{
						MeshPathConnection meshPathConnection = m.rgdMeshPath.GetMeshPathConnection();
						ZiplinePlayer.AttachToZipline((meshPathConnection == null) ? null : (meshPathConnection.path as MeshPath_Zipline));
					}
				}
				return true;
			case Messages.ZiplineDetach:
				if (!isLocalPlayer)
				{
					ZiplinePlayer.DetachFromCurrentZiplineClient();
				}
				return true;
#endregion

			case Messages.FireworkHand_Launch:
				var msgFirework = msg as Message_Firework_Launch;
				FireworkHand.LaunchFirework(msgFirework);
				// The firework launches on every machine, but only the host returns true.
				return Dravelin_Network.IsHost;
		}

		return false;
	}
}
