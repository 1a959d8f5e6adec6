/*
 * Drives a held metal detector. While the local player holds the use button, it finds the nearest
 * treasure point within 1000 units and reveals it over the network once it is within 3 units. It
 * also removes durability from the hot slot whenever its timer passes its cooldown while a
 * treasure is in range, and beeps faster as the treasure gets closer. Remote copies get only a
 * beeping flag from the player's network properties and recompute the closest point from that
 * player's feet position. Search, sound and lamp steps all share currentClosestPoint,
 * distanceToClosest and searchTimer.
 */
using UnityEngine;

public class MetalDetector : UsableTool
{
	/// <summary>
	/// Passes the closeness value and the two cooldown bounds (3 and 0.15) to Helper.MapValue;
	/// UpdateBeepingSound waits until searchTimer reaches this result before the next beep.
	/// </summary>
	public float BeepCooldownByDistance { get => Helper.MapValue(0f, 1f, NormalizedDistanceToClosestTreasure, searchCooldown, minimumSearchCooldown); }
	/// <summary>
	/// Turns the distance into a closeness value between the point's inner and revelation radii,
	/// flipped so larger means nearer; with no point found it is 0, which also stops durability
	/// loss and beeping.
	/// </summary>
	public float NormalizedDistanceToClosestTreasure { get {
			if (currentClosestPoint != null)
				return 1f - Helper.NormalizeValue(distanceToClosest, currentClosestPoint.currentInnerRadius, currentClosestPoint.currentRevelationRadius);
			return 0;
		} }

	[SerializeField]
	private MeshRenderer lampRenderer;

	[SerializeField]
	private FMODUnity.StudioEventEmitter beepEmitter;

	[SerializeField]
	private FMODUnity.StudioEventEmitter flatLineEmitter;

	[SerializeField]
	private FMODUnity.StudioEventEmitter useToolEmitter;

	private TreasurePointManager treasureManager;
	private TreasurePoint currentClosestPoint;

	private const float searchRadius = 1000f;
	/// <summary>
	/// Within this distance the flat-line sound replaces beeps and the point is revealed.
	/// </summary>
	private float beepApexDistance = 3f;
	private float distanceToClosest = float.MaxValue;

	private float minimumSearchCooldown = .15f;
	private float searchCooldown = 3f;
	private float searchTimer = 0;
	private TimerEventer durabilityTimer;

	/// <summary>
	/// Only written on remote copies, from the Anim_ItemHit property of incoming player updates.
	/// </summary>
	bool remote_shouldBeep;

	/// <summary>
	/// Ten shader values, so closeness is split into nine equal bands.
	/// </summary>
	private static readonly float[] lampThresholds = new float[] {0f, .03f, .05f, .08f, .14f, .3f, .4f, .5f, .7f, 1f};

	private MaterialPropertyBlock mpbLamps;

	protected override void Start()
	{
		base.Start();

		if (treasureManager == null)
			treasureManager = ComponentManager<TreasurePointManager>.Value;

		// Only the owning player wears the tool down, so remote copies never get a timer.
		if (playerNetwork.IsLocalPlayer)
		{
			durabilityTimer = new TimerEventer(1f);
		}

		if (playerNetwork != null && playerNetwork.Animator != null)
			playerNetwork.Animator.Action_OnDeSerializeNetworkProperties += OnNetworkProperties;
	}

	protected override void OnDestroy()
	{
		if (playerNetwork != null && playerNetwork.Animator != null)
			playerNetwork.Animator.Action_OnDeSerializeNetworkProperties -= OnNetworkProperties;

		durabilityTimer = null;
	}

	private void OnNetworkProperties(Message_Player_Update msg_Update)
	{
		if (!gameObject.activeInHierarchy)
			return;

		if (!playerNetwork.IsLocalPlayer)
		{
			remote_shouldBeep = msg_Update.Anim_ItemHit;
		}
	}

	protected override bool Update()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			if (remote_shouldBeep)
			{
				searchTimer += Time.deltaTime;
				UpdateBeepingSound();
			}
		}
		else
		{
			if (base.Update() && isHoldingUseButton)
			{
				searchTimer += Time.deltaTime;

				// Durability is taken only while some treasure gives a closeness above 0, one
				// point each time the timer passes its cooldown.
				if (durabilityTimer != null && NormalizedDistanceToClosestTreasure > 0f)
				{
					durabilityTimer.DoUpdate(Time.deltaTime);
					if (durabilityTimer.IsTimeBeyondCooldown())
					{
						playerNetwork.Inventory.RemoveDurabillityFromHotSlot(1);
						durabilityTimer.ResetTimer();
					}
				}

				if (treasureManager != null)
				{
					currentClosestPoint = treasureManager.GetClosestTreasurePointTo(playerNetwork.FeetPosition, searchRadius, true, true, out distanceToClosest);

					// The isRevealedViaDetector check keeps the reveal from being sent again once
					// the flag is set.
					if (currentClosestPoint != null && distanceToClosest <= beepApexDistance && !currentClosestPoint.isRevealedViaDetector)
						currentClosestPoint.SendNetworkRevealTreasure();
				}
				else
					Debug.Log("treasureManager is null");
			}

			if (isHoldingUseButton)
				UpdateBeepingSound();
		}

		//Play the sound for this instance, and also for the players that remotely look at us how we use the metal detector

		if (isHoldingUseButton || remote_shouldBeep)
		{
			useToolEmitter?.PlaySafe();
		}
		else
		{
			// Releasing the button, or the remote flag going false, silences all three emitters.
			useToolEmitter?.StopSafe();
			flatLineEmitter?.StopSafe();
			beepEmitter?.StopSafe();
		}

		UpdateLamps();

		return true;
	}

	private void UpdateLamps()
	{
		bool modelActive = playerNetwork.IsLocalPlayer ? isHoldingUseButton : remote_shouldBeep;
		int lampIndex = 0;

		if (modelActive)
		{
			float normalized = NormalizedDistanceToClosestTreasure;
			float intervalSize = 1.0f / (lampThresholds.Length - 1);
			// Example: closeness 0.5 gives 0.5 / 0.111 = 4.5, floored to 4, shader value 0.14;
			// closeness 0.05 floors to 0 and is raised to band 1 below, so any signal lights at
			// least the first lamp.
			lampIndex = Mathf.FloorToInt(normalized / intervalSize);

			if (normalized > 0)
			{
				if (lampIndex == 0)
					lampIndex = 1;
			}
		}

		if (mpbLamps == null)
			mpbLamps = new MaterialPropertyBlock();

		lampRenderer.GetPropertyBlock(mpbLamps);
		mpbLamps.SetFloat("_Lights", lampThresholds[lampIndex]);
		lampRenderer.SetPropertyBlock(mpbLamps);
	}

	private void UpdateBeepingSound()
	{
		if (playerNetwork != null && !playerNetwork.IsLocalPlayer)
		{
			// Remote copies never run the search in Update, so they do it here from the remote
			// player's feet.
			currentClosestPoint = treasureManager.GetClosestTreasurePointTo(playerNetwork.FeetPosition, searchRadius, true, true, out distanceToClosest);
		}

		// distanceToClosest starts at float.MaxValue, so the flat line cannot play before the
		// first search.
		if (distanceToClosest <= beepApexDistance)
		{
			flatLineEmitter?.PlaySafe();
		}
		else
		{
			flatLineEmitter?.StopSafe();

			if (currentClosestPoint != null && NormalizedDistanceToClosestTreasure > 0 && searchTimer >= BeepCooldownByDistance)
			{
				// Resetting here makes each interval between beeps follow BeepCooldownByDistance
				// at the moment the beep fires.
				searchTimer = 0;
				PlayBeepSound(distanceToClosest);
			}
		}
	}

	private void PlayBeepSound(float distance)
	{
		if (beepEmitter != null)
			beepEmitter.Play();
	}
}
