/*
 * Blows up the pufferfish. On entering the state, the host sends other peers a reliable RPC with
 * the fish position and starts the local sequence. The sequence plays the expand sound and
 * animation, waits delayBeforeExplode, then plays the explosion sound and particles. Only the host
 * damages unobstructed players within explosionRadius, and every peer then destroys the AI object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_State_PufferFish_Explode : AI_State
{
	[SerializeField]
	private float delayBeforeExplode = 1f;

	[SerializeField]
	private float explosionRadius = 3f;

	[SerializeField]
	private float explosionDamage = 3f;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventref_expand = string.Empty;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventref_explode = string.Empty;

	[SerializeField]
	private GameObject particlePrefab;

	private AI_StateMachine_PufferFish stateMachinePufferFish;

	protected override void Awake()
	{
		base.Awake();
		stateMachinePufferFish = stateMachine as AI_StateMachine_PufferFish;
	}

	private void OnDrawGizmosSelected()
	{
		// The debug sphere shows the blast radius only while active is set.
		if ((bool)active)
		{
			Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
			Gizmos.DrawSphere(base.transform.position, explosionRadius);
		}
	}

	public override void EnterState()
	{
		base.EnterState();
		if (Dravelin_Network.IsHost)
		{
			Explode(stateMachine.transform.position);
		}
	}

	public void Explode(Vector3 position)
	{
		// Only the host broadcasts; a call on a client just runs the local effect at the given
		// position.
		if (Dravelin_Network.IsHost)
		{
			Message_NetworkBehaviour_ID_Vector3 message = new Message_NetworkBehaviour_ID_Vector3(Messages.PufferFish_Explode, stateMachinePufferFish.networkBehaviour.Network.NetworkIDManager, stateMachinePufferFish.networkBehaviour.ObjectIndex, stateMachine.transform.position);
			stateMachinePufferFish.networkBehaviour.Network.RPC(message, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		StartCoroutine(ExplodeCoroutine(position));
	}

	private IEnumerator ExplodeCoroutine(Vector3 position)
	{
		FMODUnity.RuntimeManager.PlayOneShot(eventref_expand, position);
		stateMachinePufferFish.animController.SetBool("Explode", value: true);
		yield return new WaitForSeconds(delayBeforeExplode);
		FMODUnity.RuntimeManager.PlayOneShot(eventref_explode, position);
		ParticleManager.PlaySystem("PufferFish_Explode", stateMachine.transform.position, Quaternion.LookRotation(Vector3.up));
		if (particlePrefab != null)
		{
			Object.Instantiate(particlePrefab, stateMachine.transform.position, Quaternion.identity);
		}
		if (Dravelin_Network.IsHost)
		{
			DamageNearbyPlayers();
		}
		// The state machine's object is removed once the effects are spawned.
		Object.Destroy(stateMachine.gameObject);
	}

	private void DamageNearbyPlayers()
	{
		Network_Host component = ComponentManager<Network_Host>.Value;
		if (component != null)
		{
			List<Network_Player> list = Helper.PlayersWithinRange(stateMachine.transform.position, explosionRadius);
			if (list == null)
			{
				return;
			}
			foreach (Network_Player item in list)
			{
				if (!(item == null))
				{
					// The ray runs the full explosionRadius toward the player, so an obstruction
					// anywhere on that line within the radius, even beyond the player, blocks the
					// damage. The hit direction passed on is the negated offset, pointing from the
					// player back toward the fish.
					Vector3 direction = item.transform.position - stateMachine.transform.position;
					if (!Physics.Raycast(stateMachine.transform.position, direction, explosionRadius, LayerMasks.MASK_Obstruction))
					{
						component.DamageEntity(item.Stats, null, explosionDamage, item.transform.position, -direction, EntityType.Enemy);
					}
				}
			}
		}
	}
}
