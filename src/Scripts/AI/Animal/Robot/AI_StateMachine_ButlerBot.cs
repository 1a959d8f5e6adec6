/*
 * Butler robot state machine that scrolls its track texture with animator speed, plays a tracks
 * sound while moving, and switches between four screen faces. ShowFace hides every face and
 * cancels any pending reset, then shows the named face; the damaged face reverts to normal after
 * half a second. Damage outside the dead and decay states shows the damaged face, and death shows
 * the stunned face. State machine messages name a face directly, and pickups do nothing.
 */
using FMODUnity;
using UnityEngine;

public class AI_StateMachine_ButlerBot : AI_StateMachine_Animal
{
	[SerializeField]
	private float trackSpeedModifier = 2f;

	[SerializeField]
	private GameObject screen_Help;

	[SerializeField]
	private GameObject screen_Damaged;

	[SerializeField]
	private GameObject screen_Normal;

	[SerializeField]
	private GameObject screen_Stunned;

	[SerializeField]
	private Renderer tracksRenderer;

	[SerializeField]
	private StudioEventEmitter emitter_Tracks;

	private MaterialPropertyBlock materialPropBlock;

	private float trackOffset;

	public override void Awake()
	{
		base.Awake();
	}

	protected override void UpdateStateMachine()
	{
		base.UpdateStateMachine();
		// The property block is created on first update and reused afterwards.
		if (materialPropBlock == null)
		{
			materialPropBlock = new MaterialPropertyBlock();
		}
		// Speed is read as an int; e.g. Speed 1 with modifier 2 over a 0.016 s frame moves the
		// offset by 0.032.
		float num = (float)animController.GetInt("Speed");
		trackOffset += num * trackSpeedModifier * Time.deltaTime;
		tracksRenderer.GetPropertyBlock(materialPropBlock, 1);
		materialPropBlock.SetFloat("_Offset", trackOffset);
		tracksRenderer.SetPropertyBlock(materialPropBlock);
		if (!emitter_Tracks)
		{
			return;
		}
		// Any nonzero speed keeps the tracks sound playing, and zero stops it.
		if (num != 0f)
		{
			emitter_Tracks.PlaySafe();
		}
		else
		{
			emitter_Tracks.StopSafe();
		}
	}

	protected override void OnPickedUp()
	{
	}

	protected override void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
		if (currentState != deadState && currentState != decayState)
		{
			ShowFace("Screen_Damaged");
			base.OnDamageTaken(damage, hitPoint, hitNormal, damageType);
		}
	}

	protected override void OnDeath(EntityType damageType)
	{
		base.OnDeath(damageType);
		ShowFace("Screen_Stunned");
		if (ShouldAddAchievementProgressOnDeath(damageType))
		{
			AchievementHandler.AddEntityKillByType(AI_NetworkBehaviourType.ButlerBot);
		}
	}

	public override void OnStateMachineMessage(AIStateEvent eventType, string message)
	{
		// A message that matches no face name leaves all four screens hidden.
		base.OnStateMachineMessage(eventType, message);
		ShowFace(message);
	}

	protected override void Animation_Damage(float damage)
	{
		// The hurt sound is skipped once health is at or below zero.
		if (!(networkBehaviour.networkEntity.stat_health.Value <= 0f))
		{
			base.Animation_Damage(damage);
		}
	}

	private void ShowFace(string faceName)
	{
		screen_Normal.SetActiveSafe(value: false);
		screen_Stunned.SetActiveSafe(value: false);
		screen_Help.SetActiveSafe(value: false);
		screen_Damaged.SetActiveSafe(value: false);
		// Cancelling here stops a reset queued by an earlier damaged face from overwriting the
		// face chosen now.
		CancelInvoke("ResetDamagedFace");
		switch (faceName)
		{
		case "Screen_Normal":
			screen_Normal.SetActiveSafe(value: true);
			break;
		case "Screen_Stunned":
			screen_Stunned.SetActiveSafe(value: true);
			break;
		case "Screen_Help":
			screen_Help.SetActiveSafe(value: true);
			break;
		case "Screen_Damaged":
			if (!screen_Stunned.gameObject.activeSelf)
			{
				screen_Damaged.SetActiveSafe(value: true);
				Invoke("ResetDamagedFace", 0.5f);
			}
			break;
		}
	}

	private void ResetDamagedFace()
	{
		ShowFace("Screen_Normal");
	}
}
