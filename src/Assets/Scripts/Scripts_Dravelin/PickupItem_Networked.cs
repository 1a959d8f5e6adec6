/*
 * Network identity of a pickup. spawnType decides whether the pickup can be taken and what happens
 * to the object afterwards: it is destroyed, deactivated, pooled, moved back to its original
 * scene, or detached and deactivated. Subclasses extend HandleOnPickedUp and OnRestored to keep
 * extra models in step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PickupItem_Networked : MonoBehaviour_ID_Network
{
	public ObjectSpawnType spawnType = ObjectSpawnType.Prefab;

	[Header("Send pickup message to everyone")]
	public bool stopTrackUseRPC = true;

	[Header("Optional old system, untrack behaviour automatically")]
	public MonoBehaviour_Network networkBehaviour;

	public System.Action OnPickedUp;

	private PickupItem pickupItem;

	[HideInInspector]
	public ObjectSpawner spawner;

	[HideInInspector]
	public Scene originalScene;

	[HideInInspector]
	public uint uniqueSpawnableIndex;

	[HideInInspector]
	public int poolDuplicateIndex;

	public bool stopTrackingOnPickup = false;

	[HideInInspector]
	public int rotateDir = 0;

	public PickupItem PickupItem
	{
		get
		{
			if ((bool)pickupItem)
			{
				return pickupItem;
			}
			pickupItem = GetComponent<PickupItem>();
			return pickupItem;
		}
	}

	private void OnEnable()
	{
		rotateDir = Helper.RandomOneMinus();
	}

	/// <summary>
	/// Only Pool and GameObject spawns depend on the active state, because HandleOnPickedUp
	/// deactivates or pools those objects instead of destroying them.
	/// </summary>
	public virtual bool CanBePickedUp()
	{
		return spawnType switch
		{
			ObjectSpawnType.AssetBundleScene => true, 
			ObjectSpawnType.Addressable => true, 
			ObjectSpawnType.NetworkBehaviour => true, 
			ObjectSpawnType.Prefab => true, 
			ObjectSpawnType.Pool => base.gameObject.activeSelf, 
			ObjectSpawnType.GameObject => base.gameObject.activeSelf, 
			_ => true, 
		};
	}

	public virtual void HandleOnPickedUp()
	{
		switch (spawnType)
		{
		case ObjectSpawnType.Prefab:
		case ObjectSpawnType.NetworkBehaviour:
			Object.Destroy(base.gameObject);
			break;
		case ObjectSpawnType.GameObject:
			base.gameObject.SetActiveSafe(value: false);
			break;
		case ObjectSpawnType.Pool:
			PoolManager.ReturnObject(base.gameObject);
			break;
		case ObjectSpawnType.AssetBundleScene:
			base.gameObject.SetActiveSafe(value: false);
			// Detached first because SceneManager.MoveGameObjectToScene accepts only root objects.
			base.transform.SetParent(null);
			SceneManager.MoveGameObjectToScene(base.gameObject, originalScene);
			break;
		case ObjectSpawnType.Addressable:
			base.gameObject.SetActive(value: false);
			base.transform.SetParent(null);
			break;
		}
	}

	public virtual void OnRestored()
	{
	}
}
