/*
 * A timed poison cloud. While enabled it lives for cloudLifeTime, then stops its particles, waits
 * for them to die out and destroys itself. On the host, every tickRate seconds it applies the
 * poison buff with zero direct damage to living players within cloudRadius, and logs an analytics
 * event when that kills one. Every frame on each peer it sets the emitter's damage parameter from
 * the local player's distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PufferFishParticleCloud : MonoBehaviour
{
	[SerializeField]
	private float cloudRadius = 1f;

	[SerializeField]
	private float cloudLifeTime = 10f;

	[SerializeField]
	private float tickRate = 1f;

	[SerializeField]
	private ParticleSystem cloudParticles;

	[SerializeField]
	private SO_Buff_DOT buff_poison;

	[SerializeField]
	private float tickTimer;

	[SerializeField]
	private FMODUnity.StudioEventEmitter cloudEmitter;

	private Network_Host network_Host;

	private Network_Player localPlayer;

	private void Start()
	{
		network_Host = ComponentManager<Network_Host>.Value;
	}

	private void OnEnable()
	{
		StartCoroutine(RemoveCloud());
	}

	private void Update()
	{
		if (Dravelin_Network.IsHost)
		{
			// The timer resets to zero rather than subtracting tickRate, so overshoot is dropped:
			// with tickRate 1 and 0.6-second frames, ticks fire at 1.2 and 2.4 seconds.
			tickTimer += Time.deltaTime;
			if (tickTimer >= tickRate)
			{
				tickTimer = 0f;
				Tick();
			}
		}
		HandlePoisonSound();
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
		Gizmos.DrawSphere(base.transform.position, cloudRadius);
	}

	private void HandlePoisonSound()
	{
		// A frame with no cached player only looks the player up, so the sound starts on the next
		// frame.
		if (localPlayer == null)
		{
			localPlayer = ComponentManager<Network_Player>.Value;
			return;
		}
		float value = Vector3.Distance(base.transform.position, localPlayer.transform.position);
		if (value > cloudRadius)
		{
			cloudEmitter.SetParameter("damage", 0f);
			return;
		}
		// The distance is mapped from 0..cloudRadius onto 0..1 and inverted, so the parameter
		// rises toward the centre.
		float value2 = Helper.MapValue(0f, cloudRadius, value, 0f, 1f);
		cloudEmitter.SetParameter("damage", 1f - value2);
	}

	private IEnumerator RemoveCloud()
	{
		yield return new WaitForSeconds(cloudLifeTime);
		if (cloudParticles != null)
		{
			cloudParticles.Stop();
			while (cloudParticles.IsAlive())
			{
				yield return null;
			}
		}
		Object.Destroy(base.gameObject);
	}

	private void Tick()
	{
		if (!Dravelin_Network.IsHost)
		{
			return;
		}
		List<Network_Player> list = Helper.PlayersWithinRange(base.transform.position, cloudRadius);
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			Network_Player network_Player = list[i];
			if (!(network_Player == null) && !network_Player.PlayerScript.IsDead)
			{
				network_Host.DamageEntity(network_Player.Stats, null, 0f, network_Player.transform.position, Vector3.up, EntityType.Enemy, buff_poison);
				if (network_Player.Stats.IsDead)
				{
					AnalyticsHelper.CustomEventString(AnalyticsEvent.ANIMAL_KILLPLAYER, new Dictionary<string, object>
					{
						{
							"AnimalType",
							AI_NetworkBehaviourType.PufferFish
						}
					});
				}
			}
		}
	}
}
