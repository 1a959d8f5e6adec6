using UnityEngine;

public class AI_StateMachine_Shark : AI_StateMachine_Animal
{
	public AI_State_Attack_Block_Shark biteRaftState;

	public AI_State_Attack_Block_Shark biteBaitState;

	[SerializeField]
	private Renderer sharkRenderer;

	[SerializeField]
	private Interval_Float attackRaftInterval = new Interval_Float(90f, 45f);

	[SerializeField]
	private float baitAttractDistance = 100f;

	[HideInInspector]
	public Transform lockedPivot;

	private float attackRaftTimer;

	public override void Start()
	{
		base.Start();
		lockedPivot = GameManager.Singleton.lockedPivot;
		attackRaftTimer = attackRaftInterval.GetRandomValue();
		RefreshHPShader();
	}

	protected override void UpdateStateMachine()
	{
		base.UpdateStateMachine();
		if (!Dravelin_Network.IsHost || networkBehaviour.networkEntity.IsDead || currentState == biteBaitState)
		{
			return;
		}
		if (GetClosestSharkBait() != null)
		{
			ChangeState(biteBaitState);
			return;
		}
		if (currentState != biteRaftState)
		{
			attackRaftTimer -= Time.deltaTime;
			if (attackRaftTimer <= 0f)
			{
				attackRaftTimer = attackRaftInterval.GetRandomValue();
				ChangeState(biteRaftState);
			}
		}
	}

	protected override void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
		if (currentState != deadState && currentState != decayState)
		{
			base.OnDamageTaken(damage, hitPoint, hitNormal, damageType);
		}
		RefreshHPShader();
	}

	public void RefreshHPShader()
	{
		if (sharkRenderer != null)
		{
			MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
			sharkRenderer.GetPropertyBlock(propertyBlock);
			propertyBlock.SetFloat("_SharkHP", networkBehaviour.networkEntity.stat_health.NormalValue);
			sharkRenderer.SetPropertyBlock(propertyBlock);
		}
	}

	public SharkBait GetClosestSharkBait()
	{
		SharkBait closestBait = null;
		float closestDistance = baitAttractDistance;
		foreach (Block block in BlockCreator.GetPlacedBlocks())
		{
			SharkBait bait = block as SharkBait;
			if (bait != null && Vector3.Distance(bait.transform.position, transform.position) < closestDistance)
			{
				closestDistance = Vector3.Distance(bait.transform.position, transform.position);
				closestBait = bait;
			}
		}
		return closestBait;
	}
}
