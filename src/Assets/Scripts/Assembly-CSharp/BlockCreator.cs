using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class BlockCreator : MonoBehaviour_Network
{
	[Serializable]
	public class UpgradePreview
	{
		public Block ghostBlock;
	}

	public const float BlockSize = 1.5f;

	public const float FloorHeight = 1.21f;

	public static Action<Block, Network_Player, bool, int> PlaceBlockCallStack;

	public static Action<List<Block>, Network_Player> RemoveBlockCallStack;

	private static List<Block> placedBlocks = new List<Block>();

	[SerializeField]
	private Block[] blockPrefabs;

	[SerializeField]
	private Item_Base selectedBuildableItem;

	public UpgradePreview upgradePreview = new UpgradePreview();

	[HideInInspector]
	public bool aimingWithPlaceable;

	private Network_Player playerNetwork;

	private float buildRotation;

	private bool buildMenuInitialized;

	public static int FoundationCount
	{
		get
		{
			return placedBlocks.FindAll(b => b != null && IsFoundation(b, false)).Count;
		}
	}

	public static int FloorCount
	{
		get
		{
			int floor = 0;
			foreach (Block block in placedBlocks)
			{
				if (block != null)
				{
					floor = Math.Max(floor, Mathf.RoundToInt(block.transform.localPosition.y / FloorHeight));
				}
			}
			return floor;
		}
	}

	public static float MaxHeight
	{
		get
		{
			return (FloorCount + 1) * FloorHeight;
		}
	}

	private static BlockCreator LocalBlockCreator
	{
		get
		{
			return ComponentManager<Network_Player>.Value.BlockCreator;
		}
	}

	private void Start()
	{
		playerNetwork = GetComponentInParent<Network_Player>();
	}

	private void Update()
	{
		if (playerNetwork == null || !playerNetwork.IsLocalPlayer)
		{
			return;
		}
		if (!buildMenuInitialized && ComponentManager<BuildMenu>.Value != null && GetCurrentBlockType() != null)
		{
			buildMenuInitialized = true;
			ComponentManager<BuildMenu>.Value.Initialize(this);
		}
		Item_Base buildItem = GetCurrentBlockType();
		ItemInstance handItem = playerNetwork.Inventory.GetSelectedHotbarItem();
		if (handItem == null || (!aimingWithPlaceable && handItem.UniqueName != "Hammer"))
		{
			buildItem = null;
		}
		upgradePreview.ghostBlock = null;
		if (handItem != null && handItem.UniqueName == "Hammer")
		{
			if (MyInput.GetButtonDown("RMB") && CanvasHelper.ActiveMenu == MenuType.None)
			{
				ComponentManager<CanvasHelper>.Value.OpenMenuCloseOther(MenuType.BuildMenu, true);
			}
			else if (MyInput.GetButtonUp("RMB") && CanvasHelper.ActiveMenu == MenuType.BuildMenu)
			{
				ComponentManager<CanvasHelper>.Value.CloseMenu(MenuType.BuildMenu);
			}
		}
		if (buildItem == null || CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy)
		{
			return;
		}
		RaycastHit hit;
		if (!Helper.HitAtCursor(out hit, Player.UseDistance * 2f, LayerMasks.MASK_Block))
		{
			return;
		}
		Block target = hit.transform.GetComponentInParent<Block>();
		if (target == null)
		{
			return;
		}
		if (MyInput.GetButtonDown("Rotate"))
		{
			buildRotation = (buildRotation + 90f) % 360f;
		}
		Transform lockedPivot = SingletonGeneric<GameManager>.Singleton.lockedPivot;
		Vector3 localPosition;
		Vector3 localEuler = new Vector3(0f, buildRotation, 0f);
		bool canBuild;
		if (IsBuildableItemUpgradeItem(buildItem))
		{
			localPosition = target.transform.localPosition;
			localEuler = target.transform.localEulerAngles;
			canBuild = IsFoundation(target, false) && !target.Reinforced;
			if (canBuild)
			{
				upgradePreview.ghostBlock = GetBlockPrefab(buildItem);
			}
		}
		else if (aimingWithPlaceable)
		{
			localPosition = lockedPivot.InverseTransformPoint(hit.point);
			canBuild = hit.normal.y > 0.5f;
		}
		else
		{
			localPosition = lockedPivot.InverseTransformPoint(hit.point + hit.normal * (BlockSize / 2f));
			localPosition.x = Mathf.RoundToInt(localPosition.x / BlockSize) * BlockSize;
			localPosition.y = Mathf.RoundToInt(lockedPivot.InverseTransformPoint(hit.point).y / FloorHeight) * FloorHeight;
			localPosition.z = Mathf.RoundToInt(localPosition.z / BlockSize) * BlockSize;
			canBuild = GetBlockAtLocalPosition(localPosition, null, GetBlockPrefab(buildItem).IsWalkable()) == null;
		}
		if (!aimingWithPlaceable && !Cheat.UseGodMode && !buildItem.settings_recipe.HasEnoughResourcesToCraft(playerNetwork.Inventory))
		{
			canBuild = false;
		}
		if (canBuild && MyInput.GetButtonDown("LMB"))
		{
			PlaceBlockNetwork(buildItem, localPosition, localEuler);
		}
	}

	#region Static
	public static List<Block> GetPlacedBlocks()
	{
		return placedBlocks;
	}

	public static Block GetBlockByObjectIndex(uint objectIndex)
	{
		return placedBlocks.Find(b => b != null && b.ObjectIndex == objectIndex);
	}

	public static Block ClosestFoundationToPosition(Vector3 position, bool getRamps = true)
	{
		Block closest = null;
		float closestDistance = float.MaxValue;
		foreach (Block block in placedBlocks)
		{
			if (block != null && IsFoundation(block, getRamps))
			{
				float distance = Vector3.Distance(block.transform.position, position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closest = block;
				}
			}
		}
		return closest;
	}

	private static bool IsFoundation(Block block, bool getRamps)
	{
		return block.IsWalkable() && (getRamps || block.CompareTag("Foundation"));
	}

	private static Block GetBlockAtLocalPosition(Vector3 localPosition, Block exclude, bool walkable)
	{
		SnapBuildPosition(ref localPosition);
		foreach (Block block in placedBlocks)
		{
			if (block == null || block == exclude || block.IsWalkable() != walkable)
			{
				continue;
			}
			Vector3 blockPosition = block.transform.localPosition;
			SnapBuildPosition(ref blockPosition);
			if (blockPosition == localPosition)
			{
				return block;
			}
		}
		return null;
	}

	public static void SnapBuildPosition(ref Vector3 localPosition)
	{
		localPosition.x = Mathf.RoundToInt(localPosition.x / (BlockSize / 2f)) * (BlockSize / 2f);
		localPosition.y = Mathf.RoundToInt(localPosition.y / (FloorHeight / 2f)) * (FloorHeight / 2f);
		localPosition.z = Mathf.RoundToInt(localPosition.z / (BlockSize / 2f)) * (BlockSize / 2f);
	}

	public static Vector3 WorldToLocalLockedPivot(Vector3 worldPosition)
	{
		return SingletonGeneric<GameManager>.Singleton.lockedPivot.InverseTransformPoint(worldPosition);
	}

	public static void SnapBuildPositionWorldToLocalLockedPivot(ref Vector3 position)
	{
		position = WorldToLocalLockedPivot(position);
		SnapBuildPosition(ref position);
	}

	public static void PlaceSceneBlock(Block block)
	{
		if (!Dravelin_Network.IsHost || !GameManager.IsInNewGame)
		{
			Destroy(block.gameObject);
			return;
		}
		SetIndexes(block, new RGD_Block(block.buildableItem, block.transform.localPosition, block.transform.localEulerAngles));
		placedBlocks.Add(block);
		block.OnFinishedPlacement();
		if (PlaceBlockCallStack != null)
		{
			PlaceBlockCallStack(block, null, false, -1);
		}
	}

	public static void RemoveBlockNetwork(Block block, Network_Player playerRemoving = null)
	{
		if (block == null)
		{
			return;
		}
		BlockCreator sender = (playerRemoving != null) ? playerRemoving.BlockCreator : LocalBlockCreator;
		Message_BlockCreator_RemoveBlock message = new Message_BlockCreator_RemoveBlock(Messages.BlockCreator_RemoveBlock, sender, block) { playerRemoved = playerRemoving != null };
		Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
		if (Dravelin_Network.IsHost)
		{
			network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			RemoveBlock(block, playerRemoving);
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public static void RemoveBlock(Block block, Network_Player playerRemoving)
	{
		if (block == null || !placedBlocks.Remove(block))
		{
			return;
		}
		List<Block> removedBlocks = new List<Block> { block };
		RaftBounds raftBounds = ComponentManager<RaftBounds>.Value;
		if (raftBounds != null)
		{
			raftBounds.RemovedWalkableBlocks(removedBlocks);
		}
		if (RemoveBlockCallStack != null)
		{
			RemoveBlockCallStack(removedBlocks, playerRemoving);
		}
		if (playerRemoving != null && playerRemoving.IsLocalPlayer && block.itemToReturnOnDestroy != null)
		{
			playerRemoving.Inventory.AddItem(block.itemToReturnOnDestroy.UniqueName, 1);
		}
		foreach (MonoBehaviour_Network behaviour in block.GetComponentsInChildren<MonoBehaviour_Network>(true))
		{
			NetworkUpdateManager.RemoveBehaviour(behaviour);
		}
		UnityEngine.Object.Destroy(block.gameObject);
	}

	public static void UpdateHealthNetwork(Block block)
	{
		if (Dravelin_Network.IsHost && block.Health <= 0f)
		{
			RemoveBlockNetwork(block);
			return;
		}
		Message_BlockCreator_SetHealth message = new Message_BlockCreator_SetHealth(Messages.BlockCreator_SetHealth, LocalBlockCreator, block);
		Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
		if (Dravelin_Network.IsHost)
		{
			network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public static Block RestoreBlock(RGD_Block rgdBlock)
	{
		bool corrected = false;
		int oldIndex = rgdBlock.blockIndex;
		rgdBlock.blockIndex = OutdatedObjectFixer.GetFixedObjectUniqueIndex(oldIndex, ref corrected);
		if (rgdBlock.blockIndex == -1)
		{
			OutdatedObjectFixer.PerformObjectFixForNonCreatedBlock(oldIndex, rgdBlock);
			return null;
		}
		Block block = LocalBlockCreator.CreateBlock(rgdBlock, true, -1);
		if (corrected && block != null)
		{
			OutdatedObjectFixer.PerformObjectFixForCreatedBlock(oldIndex, block);
		}
		return block;
	}
	#endregion

	public Item_Base GetCurrentBlockType()
	{
		ItemInstance handItem = (playerNetwork != null) ? playerNetwork.Inventory.GetSelectedHotbarItem() : null;
		aimingWithPlaceable = handItem != null && handItem.baseItem.settings_buildable.Placeable;
		return aimingWithPlaceable ? handItem.baseItem : selectedBuildableItem;
	}

	public void SetBlockTypeToBuild(string uniqueItemName)
	{
		selectedBuildableItem = ItemManager.GetItemByName(uniqueItemName);
	}

	public bool IsBuildableItemUpgradeItem(Item_Base item)
	{
		return GetBlockPrefab(item) is FoundationArmor;
	}

	public Block CreateBlockCheat(Item_Base item, Vector3 localPosition, Vector3 localEulerAngles)
	{
		Block block = CreateBlock(new RGD_Block(item, localPosition, localEulerAngles), false, -1);
		if (block != null)
		{
			playerNetwork.Network.RPC(new Message_BlockCreator_Create(Messages.BlockCreator_Create, this, block.GetBlockCreationData(), -1, false), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		return block;
	}

	private void PlaceBlockNetwork(Item_Base item, Vector3 localPosition, Vector3 localEulerAngles)
	{
		int hotSlotIndex = playerNetwork.Inventory.hotbar.GetSelectedSlotIndex();
		RGD_Block request = new RGD_Block(item, localPosition, localEulerAngles);
		if (Dravelin_Network.IsHost)
		{
			Block block = CreateBlock(request, false, hotSlotIndex);
			if (block != null)
			{
				playerNetwork.Network.RPC(new Message_BlockCreator_Create(Messages.BlockCreator_Create, this, block.GetBlockCreationData(), hotSlotIndex, false), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
		}
		else
		{
			playerNetwork.SendP2P(new Message_BlockCreator_Create(Messages.BlockCreator_Create, this, request, hotSlotIndex, false), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	private Block GetBlockPrefab(Item_Base item)
	{
		if (item == null || blockPrefabs == null)
		{
			return null;
		}
		return Array.Find(blockPrefabs, b => b != null && b.buildableItem != null && b.buildableItem.UniqueIndex == item.UniqueIndex);
	}

	private Block CreateBlock(RGD_Block data, bool replicating, int hotSlotIndex)
	{
		Block existing = (data.objectIndex == 0u) ? null : GetBlockByObjectIndex(data.objectIndex);
		if (existing != null)
		{
			data.RestoreBlock(existing);
			return existing;
		}
		Item_Base item = ItemManager.GetItemByIndex(data.blockIndex);
		Block prefab = GetBlockPrefab(item);
		if (prefab == null)
		{
			Debug.LogError("BlockCreator: no block prefab for item index " + data.blockIndex);
			return null;
		}
		Block block = Instantiate(prefab, SingletonGeneric<GameManager>.Singleton.lockedPivot);
		block.transform.localPosition = data.LocalBlockPosition;
		block.transform.localEulerAngles = data.localEulerAngles.Value;
		block.buildableItem = item;
		SetIndexes(block, data);
		placedBlocks.Add(block);
		block.OnFinishedPlacement();
		data.RestoreBlock(block);
		if (block is FoundationArmor)
		{
			Block foundation = GetBlockAtLocalPosition(block.transform.localPosition, block, true);
			if (foundation != null)
			{
				foundation.Reinforced = true;
			}
		}
		if (!replicating && playerNetwork != null && playerNetwork.IsLocalPlayer && !Cheat.UseGodMode && hotSlotIndex >= 0)
		{
			if (item.settings_buildable.Placeable)
			{
				playerNetwork.Inventory.RemoveItem(item.UniqueName, 1);
			}
			else
			{
				playerNetwork.Inventory.RemoveCostMultiple(item.settings_recipe.NewCost);
			}
		}
		if (PlaceBlockCallStack != null)
		{
			PlaceBlockCallStack(block, playerNetwork, replicating, hotSlotIndex);
		}
		return block;
	}

	private static void SetIndexes(Block block, RGD_Block data)
	{
		uint objectIndex = (data.objectIndex != 0u) ? data.objectIndex : SaveAndLoad.GetUniqueObjectIndex();
		uint behaviourIndex = data.behaviourIndex;
		foreach (MonoBehaviour_ID_Network id in block.GetComponentsInChildren<MonoBehaviour_ID_Network>(true))
		{
			id.ObjectIndex = objectIndex;
			MonoBehaviour_Network behaviour = id as MonoBehaviour_Network;
			if (behaviour != null)
			{
				behaviour.BehaviourIndex = Dravelin_Network.IsHost ? NetworkUpdateManager.GetUniqueBehaviourIndex() : behaviourIndex++;
				NetworkUpdateManager.AddBehaviour(behaviour);
			}
		}
	}

	#region Network
	public override void Serialize_Create()
	{
		if (playerNetwork == null || !playerNetwork.IsLocalPlayer)
		{
			return;
		}
		foreach (Block block in placedBlocks)
		{
			if (block != null && block.IsValidSerialization())
			{
				AddMessage(new Message_BlockCreator_Create(Messages.BlockCreator_Create, this, block.GetBlockCreationData(), -1, true));
			}
		}
		AddMessage(new Message_NetworkBehaviour(Messages.BlockCreator_CreateEndMessage, this));
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.BlockCreator_Create:
		{
			Message_BlockCreator_Create createMessage = msg as Message_BlockCreator_Create;
			Block block = CreateBlock(createMessage.rgdBlock, createMessage.replicating, createMessage.hotSlotIndex);
			if (block != null && Dravelin_Network.IsHost)
			{
				createMessage.rgdBlock = block.GetBlockCreationData();
				return true;
			}
			return false;
		}
		case Messages.BlockCreator_CreateEndMessage:
			ComponentManager<RaftBounds>.Value.Initialize();
			return false;
		case Messages.BlockCreator_RemoveBlock:
		{
			Message_BlockCreator_RemoveBlock removeMessage = msg as Message_BlockCreator_RemoveBlock;
			Block block = GetBlockByObjectIndex(removeMessage.blockObjectIndex);
			if (block == null || (Dravelin_Network.IsHost && removeMessage.playerRemoved && !block.canBeRemoved))
			{
				return false;
			}
			RemoveBlock(block, removeMessage.playerRemoved ? playerNetwork : null);
			return true;
		}
		case Messages.BlockCreator_SetHealth:
		{
			Message_BlockCreator_SetHealth healthMessage = msg as Message_BlockCreator_SetHealth;
			Block block = GetBlockByObjectIndex(healthMessage.blockObjectIndex);
			if (block == null)
			{
				return false;
			}
			block.SetHealth(healthMessage.health);
			if (Dravelin_Network.IsHost && block.Health <= 0f)
			{
				RemoveBlockNetwork(block);
				return false;
			}
			return true;
		}
		}
		return base.Deserialize(msg, remoteID);
	}
	#endregion
}
