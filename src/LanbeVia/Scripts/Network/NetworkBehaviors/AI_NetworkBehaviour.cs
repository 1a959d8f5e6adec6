/*
 * Base for networked AI objects. It splits each frame into host and client work and holds the
 * spawner link, scale and network lookup that subclasses share. On the host, Update runs the
 * network tick; clients do nothing here unless a subclass overrides UpdateRemoteclient. Restore
 * hooks run around loading saved state, and on destruction the object and its entity give up their
 * network IDs.
 */
using System;
using Steamworks;
using UnityEngine;

public class AI_NetworkBehaviour : MonoBehaviour_NetworkTick
{
	public Action OnTransformScaleModified;

	public AI_NetworkBehaviourType behaviourType;

	public Network_Entity networkEntity;

	[HideInInspector]
	public Dravelin_Network network;

	public Interval_Float localScaleInterval = new Interval_Float(1f, 1f);

	public float scaledSize = 1f;

	public LandmarkEntitySpawner connectedSpawner;

	public bool hasBeenLoaded;

	public PickupChanneling pickupItemChanneling;

	public bool ConnectedToSpawner => connectedSpawner != null;

	[HideInInspector]
	public Dravelin_Network Network
	{
		get
		{
			// Resolved lazily, falling back to a scene search if the component registry has none.
			if (network == null)
			{
				network = ComponentManager<Dravelin_Network>.Value;
				if (network == null)
				{
					network = UnityEngine.Object.FindObjectOfType<Dravelin_Network>();
				}
			}
			return network;
		}
	}

	protected virtual void Awake()
	{
		if (pickupItemChanneling == null)
		{
			pickupItemChanneling = GetComponent<PickupChanneling>();
		}
	}

	protected virtual void Start()
	{
		network = ComponentManager<Dravelin_Network>.Value;
	}

	protected override void OnDestroy()
	{
		NetworkIDManager.RemoveNetworkTickID(this);
		NetworkIDManager.RemoveNetworkID(this, typeof(AI_NetworkBehaviour));
		NetworkIDManager.RemoveNetworkID(networkEntity);
	}

	protected virtual void Update()
	{
		if (Dravelin_Network.IsHost)
		{
			UpdateHost();
		}
		else
		{
			UpdateRemoteclient();
		}
	}

	public virtual void OnRestoreStart(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
	{
	}

	public virtual void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
	{
		// A creature restored with zero or less health gets its pickup collider switched on.
		if (rgdNetworkBehaviour.health <= 0 && pickupItemChanneling != null)
		{
			pickupItemChanneling.SetPickupColliderState(state: true);
		}
	}

	public virtual RGD_AI_NetworkBehaviour Create_SaveData()
	{
		// The base creates no save data; subclasses return a record when they have one.
		return null;
	}

	public virtual void SetNetworkIndexes(uint objectIndex, uint entityObjectIndex)
	{
		ObjectIndex = objectIndex;
		networkEntity.ObjectIndex = entityObjectIndex;
	}

	public virtual void Initialize(Vector3 spawnPosition, float scaleSize)
	{
		scaledSize = scaleSize;
		// Scale is uniform on all axes, and listeners are told after it changes.
		base.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
		if (this.OnTransformScaleModified != null)
		{
			this.OnTransformScaleModified();
		}
	}

	protected virtual void UpdateHost()
	{
		UpdateNetworkTick();
	}

	protected virtual void UpdateRemoteclient()
	{
	}
}
