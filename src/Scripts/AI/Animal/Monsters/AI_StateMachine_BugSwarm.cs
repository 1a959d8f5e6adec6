/*
 * Bee swarm state machine that, on a player kill, detaches its particles, plays them, destroys
 * them two seconds later and adds swarm kill progress.
 */
using System;
using UnityEngine;

public class AI_StateMachine_BugSwarm : AI_StateMachine_Animal
{
	public ParticleController particleController;

	protected override void OnDeath(EntityType damageType)
	{
		base.OnDeath(damageType);
		if (ShouldAddAchievementProgressOnDeath(damageType))
		{
			// After unparenting, the particles are no longer destroyed along with the swarm
			// object, so only the timed Destroy removes them.
			particleController.particleParent.transform.SetParentSafe(null);
			particleController.PlayParticles();
			UnityEngine.Object.Destroy(particleController.particleParent.gameObject, 2f);
			AchievementHandler.AddEntityKillByType(AI_NetworkBehaviourType.BugSwarm_Bee);
		}
	}
}
