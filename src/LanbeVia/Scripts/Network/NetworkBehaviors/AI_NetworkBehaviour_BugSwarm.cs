/*
 * On the host only, a timer of damageFrequency seconds, plus or minus up to one, calls
 * DamageClosestPlayer, which damages the nearest player within 5 units of the swarm.
 */
using UnityEngine;

public class AI_NetworkBehaviour_BugSwarm : AI_NetworkBehaviour_Animal
{
	public float damageRadius = 5f;

	public float damageFrequency = 10f;

	private TimerEventer damageTimer;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (damageTimer != null)
		{
			// Clearing the callback stops the timer from calling back into a destroyed swarm.
			damageTimer.OnTimerReached = null;
			damageTimer = null;
		}
	}

	protected override void Start()
	{
		base.Start();
		if (Dravelin_Network.IsHost)
		{
			damageTimer = new TimerEventer(damageFrequency + Random.Range(-1f, 1f), 0f);
			damageTimer.OnTimerReached += DamageClosestPlayer;
		}
	}

	protected override void UpdateHost()
	{
		base.UpdateHost();
		if (damageTimer != null)
		{
			damageTimer.DoUpdate(Time.deltaTime);
		}
	}

	private void DamageClosestPlayer()
	{
		Network_Player network_Player = Helper.ClosestPlayerToPoint(base.transform.position, 5f, doBlockCheck: false);
		if (network_Player != null)
		{
			network.hostNetwork.DamageEntity(network_Player.Stats, base.transform, 5f, network_Player.transform.position);
		}
	}
}
