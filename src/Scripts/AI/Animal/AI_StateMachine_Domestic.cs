/*
 * Domestic animal state machine whose tamed, carried and captured status changes how damage and
 * death are handled. Awake resolves the domestic network behaviour. On death the host makes any
 * carrying player drop the animal. The damage-taken state is skipped while the animal is tamed,
 * carried or captured, and the pickup collider is turned on only for tamed animals with a name
 * tag. After a world shift, the host removes a tamed, unparented animal that is a chunk or more
 * from its locked pivot.
 */
using FMODUnity;
using UnityEngine;

public class AI_StateMachine_Domestic : AI_StateMachine_Animal
{
	[EventRef]
	[SerializeField]
	public string eventRef_distressed = string.Empty;

	[SerializeField]
	[EventRef]
	protected string eventRef_eatGrass = string.Empty;

	[HideInInspector]
	public AI_NetworkBehaviour_Domestic networkBehaviourDomestic;

	public override void Awake()
	{
		base.Awake();
		// This is null when the assigned network behaviour is not the domestic type.
		networkBehaviourDomestic = networkBehaviour as AI_NetworkBehaviour_Domestic;
	}

	public virtual void Animation_Eat()
	{
		RuntimeManager.PlayOneShotSafe(eventRef_eatGrass, base.transform.position);
	}

	protected override void OnDeath(EntityType damageType)
	{
		base.OnDeath(damageType);
		if (Dravelin_Network.IsHost && (bool)networkBehaviourDomestic && networkBehaviourDomestic.carryScript.IsBeingCarried)
		{
			networkBehaviourDomestic.carryScript.OnStopCarry(networkBehaviourDomestic.carryScript.CarryingPlayer);
		}
	}

	protected override void OnSwitchDamageTakenState()
	{
		if ((bool)networkBehaviourDomestic && !networkBehaviourDomestic.IsTamed && !networkBehaviourDomestic.carryScript.IsBeingCarried && !networkBehaviourDomestic.captureScript.IsCaptured)
		{
			base.OnSwitchDamageTakenState();
		}
	}

	protected override void EnablePickup()
	{
		// An untamed or unnamed animal keeps its pickup collider off.
		if (!networkBehaviourDomestic.IsTamed || string.IsNullOrEmpty(networkBehaviourDomestic.nameTag.GetText()))
		{
			networkBehaviour.pickupItemChanneling.SetPickupColliderState(false);
		}
		else
		{
			base.EnablePickup();
		}
	}

	protected override void OnWorldShift(Vector3 shift)
	{
		base.OnWorldShift(shift);
		// Only horizontal XZ distance counts, so height is ignored; e.g. with a chunk size of 64,
		// a pivot 64 units away sideways triggers removal.
		if (Dravelin_Network.IsHost && (!base.transform.parent || base.transform.parent == null) && (bool)networkBehaviourDomestic && networkBehaviourDomestic.IsTamed && (bool)networkBehaviourDomestic.lockedPivot && networkBehaviourDomestic.lockedPivot.position.DistanceXZ(base.transform.position) >= (float)ChunkManager.ChunkSize)
		{
			NetworkIDManager.SendIDBehaviourDead(networkBehaviourDomestic.ObjectIndex, typeof(AI_NetworkBehaviour), true);
		}
	}
}
