/*
 * Bear variant that finds its lure and cave transforms in Awake. On the host it switches to its
 * move-to-point state when the lure-placed quest completes. On death it unlocks a kill achievement
 * for player kills and finishes the killed quest whatever caused the death. Berry particles are
 * found among the lure's children on first use and cached.
 */
using UnityEngine;

public class AI_StateMachine_MamaBear : AI_StateMachine_Bear
{
	[SerializeField]
	private AI_State_MoveToPoint moveToPointState;

	[HideInInspector]
	public Transform lureTransform;

	[HideInInspector]
	public Transform caveTransform;

	private ParticleSystem berryParticleSystem;

	public override void Awake()
	{
		base.Awake();
		FindObjectOfInterests();
	}

	public override void Start()
	{
		base.Start();
		if (Dravelin_Network.IsHost)
		{
			Quest questByType = QuestProgressTracker.GetQuestByType(QuestType.MamaBearLurePlaced);
			if (questByType != null)
			{
				// If the quest is not found, no subscription is made and the lure never redirects
				// the bear.
				questByType.OnQuestComplete += OnLureQuestComplete;
			}
		}
	}

	protected override void OnDeath(EntityType damageType)
	{
		base.OnDeath(damageType);
		if (ShouldAddAchievementProgressOnDeath(damageType))
		{
			AchievementHandler.UnlockAchievement(AchievementType.ach_mamaBearKill);
		}
		QuestProgressTracker.FinishQuestRPC(QuestType.MamaBearKilled);
	}

	public void FindObjectOfInterests()
	{
		lureTransform = ObjectManager.GetObjectOfInterest(ObjectOfInterestType.MamaBear_Lure);
		caveTransform = ObjectManager.GetObjectOfInterest(ObjectOfInterestType.MamaBear_Cave);
	}

	private void OnLureQuestComplete()
	{
		if (Dravelin_Network.IsHost && currentState != moveToPointState)
		{
			ChangeState(moveToPointState);
		}
	}

	public void PlayMunchBerryParticle()
	{
		if (berryParticleSystem == null)
		{
			// The first call needs lureTransform to have been found in Awake; after that the
			// cached system is reused.
			berryParticleSystem = lureTransform.GetComponentInChildren<ParticleSystem>();
		}
		berryParticleSystem.Play();
	}
}
