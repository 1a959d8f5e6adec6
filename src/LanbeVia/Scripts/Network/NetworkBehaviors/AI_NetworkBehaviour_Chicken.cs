/*
 * Adds egg laying to a domestic chicken. On the host, a countdown runs only while the chicken is
 * alive, domestic, not starving, on the raft, and neither carried nor captured. When the countdown
 * expires, it resets to a random interval, triggers the LayEgg animation and enters the lay-egg
 * state. An animation event then has the host place the egg in raft-local space under a fresh
 * object index and send the same position and index to the other peers, so each of them spawns a
 * matching egg.
 */
using System;
using Steamworks;
using UnityEngine;

public class AI_NetworkBehaviour_Chicken : AI_NetworkBehaviour_Domestic
{
	/// <summary>
	/// Shared by all chickens and resolved on first use.
	/// </summary>
	private static ObjectManager _objectManager;

	[SerializeField]
	private GameObject eggPrefab;

	[SerializeField]
	private Transform dropEggPoint;

	[SerializeField]
	private Interval_Float eggDropInterval;

	[SerializeField]
	private AI_State_Wait layEggState;

	[SerializeField]
	private float _eggTimer;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventRef_layEgg;

	public float EggTimer
	{
		get
		{
			return _eggTimer;
		}
		set
		{
			_eggTimer = value;
		}
	}

	private ObjectManager ObjectManager
	{
		get
		{
			if (_objectManager == null)
			{
				_objectManager = ComponentManager<ObjectManager>.Value;
			}
			return _objectManager;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (Dravelin_Network.IsHost)
		{
			// Only the host runs the countdown, so only the host seeds it.
			EggTimer = eggDropInterval.GetRandomValue();
		}
	}

	protected override void UpdateHost()
	{
		base.UpdateHost();
		if (!networkEntity.IsDead && IsDomestic && !IsStarving && DomesticState == DomesticStateType.Raft && !carryScript.IsBeingCarried && !captureScript.IsCaptured)
		{
			EggTimer -= Time.deltaTime;
			if (EggTimer <= 0f)
			{
				EggTimer = eggDropInterval.GetRandomValue();
				stateMachine_Domestic.animController.SetTrigger("LayEgg");
				stateMachine_Domestic.ChangeState(layEggState);
			}
		}
	}

	public void Animation_LayEgg()
	{
		if (Dravelin_Network.IsHost)
		{
			LayEggNetworked();
		}
	}

	public void Animation_LayEggFootstep()
	{
		// Plays the footstep event at speed 1, but only if one is set.
		if (!(stateMachine_Domestic.eventRef_footStep == null))
		{
			stateMachine_Domestic.eventRef_footStep.SetParameter("speed", 1f);
			stateMachine_Domestic.eventRef_footStep.Play();
		}
	}

	private void LayEggNetworked()
	{
		if (Dravelin_Network.IsHost)
		{
			// The position is expressed relative to lockedPivot so it holds wherever the raft is,
			// then raised by 0.25 units.
			Vector3 chickensLocalRaftPosition = GetChickensLocalRaftPosition() + Vector3.up * 0.25f;
			// The host and the peers use this same index, so the egg is the same object on every
			// side.
			uint uniqueObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
			LayEgg(chickensLocalRaftPosition, uniqueObjectIndex);
			Network.RPC(new Message_Chicken_LayEgg(Messages.Chicken_LayEgg, Network.NetworkIDManager, ObjectIndex, chickensLocalRaftPosition, uniqueObjectIndex), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	private void LayEgg(Vector3 localRaftPosition, uint eggObjectIndex)
	{
		if (ObjectManager != null)
		{
			ObjectManager.Object_Chicken.LayEgg(localRaftPosition, eggObjectIndex);
			FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_layEgg, base.transform.position);
		}
		else
		{
			Debug.LogError("ObjectManager was null in AI_NetworkBehaviour_Chicken.cs -> LayEgg()");
		}
	}

	private Vector3 GetChickensLocalRaftPosition()
	{
		return lockedPivot.InverseTransformPoint(dropEggPoint.position);
	}

	public override RGD Serialize_Save()
	{
		// Dead chickens are not saved; spawner-linked ones save through Create_SaveData instead.
		if (connectedSpawner == null && !networkEntity.IsDead)
		{
			return new RGD_Domestic_Chicken(this);
		}
		return null;
	}

	public override RGD_AI_NetworkBehaviour Create_SaveData()
	{
		if (connectedSpawner != null && !networkEntity.IsDead)
		{
			return new RGD_Domestic_Chicken(this);
		}
		return null;
	}

	public override void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
	{
		base.OnRestoreFinished(rgdNetworkBehaviour);
		if (rgdNetworkBehaviour is RGD_Domestic_Chicken rGD_Domestic_Chicken)
		{
			rGD_Domestic_Chicken.RestoreDomesticBehaviour(this);
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Chicken_LayEgg:
		{
			Message_Chicken_LayEgg message_Chicken_LayEgg = msg as Message_Chicken_LayEgg;
			// Clients place the egg from the host's values instead of running their own countdown.
			LayEgg(message_Chicken_LayEgg.localRaftPosition.Value, message_Chicken_LayEgg.eggObjectIndex);
			return false;
		}
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
