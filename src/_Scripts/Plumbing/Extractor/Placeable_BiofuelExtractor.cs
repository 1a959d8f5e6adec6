/*
 * Extractor variant that also uses up honey. A third tank feeds each processing step, and a step
 * now also needs room in the output tank. While it can process, it keeps smoke particles playing
 * and fires a drip particle and sound every dripRate seconds.
 */
using UnityEngine;

public class Placeable_BiofuelExtractor : Placeable_Extractor
{
	[SerializeField]
	private int honeyDrainAtMerge = 1;

	public Tank honeyTank;

	[SerializeField]
	protected FillContainerComponent fillContainer_honey;

	[SerializeField]
	protected ParticleSystem smokeParticles;

	[SerializeField]
	protected ParticleSystem dripParticles;

	[SerializeField]
	protected FMODUnity.StudioEventEmitter emitter_drip;

	[SerializeField]
	protected float dripRate = 0.5f;

	[SerializeField]
	protected float dripTimer;

	protected override void OnBlockPlaced()
	{
		// The honey tank takes slot 2 of allTanks and its listener is hooked only on first
		// placement. This must happen before the base call, because the base sets hasBeenPlaced.
		if (!hasBeenPlaced)
		{
			allTanks[2] = honeyTank;
			honeyTank.OnTankAmountChange += HoneyTankChangedCall;
		}
		base.OnBlockPlaced();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		honeyTank.OnTankAmountChange -= HoneyTankChangedCall;
	}

	protected override void Update()
	{
		base.Update();
		bool flag = CanProcessTanks();
		HandleParticles(flag);
		HandleSounds(flag);
	}

	private void HoneyTankChangedCall()
	{
		fillContainer_honey.SetNormalizedValue(honeyTank.NormalizedTankAmount, instant: false);
	}

	protected override void HandleSounds(bool isActive)
	{
		base.HandleSounds(isActive);
		if (isActive)
		{
			// The timer only advances while the extractor is active. With dripRate 0.5 at 60 fps,
			// a drip fires about every 30 frames. When inactive, the timer keeps its partial
			// value.
			dripTimer += Time.deltaTime;
			if (dripTimer >= dripRate)
			{
				dripTimer = 0f;
				dripParticles.Emit(1);
				emitter_drip.Play();
			}
		}
	}

	private void HandleParticles(bool particleState)
	{
		if (particleState)
		{
			smokeParticles.PlaySafe();
		}
		else
		{
			smokeParticles.StopSafe();
		}
	}

	protected override bool CanProcessTanks()
	{
		// Processing needs at least honeyDrainAtMerge honey, an output tank that is not full, and
		// the base processing-tank check.
		if (honeyTank.CurrentTankAmount < honeyDrainAtMerge || outputTank.IsFull || !base.CanProcessTanks())
		{
			return false;
		}
		return true;
	}

	protected override void ProcessTanks()
	{
		base.ProcessTanks();
		honeyTank.ModifyTank(null, -honeyDrainAtMerge);
	}

	public override RGD Serialize_Save()
	{
		// An unplaced extractor saves nothing, and Message_Extractor_Create drops such null
		// entries.
		if (!hasBeenPlaced)
		{
			return null;
		}
		return new RGD_Block_BiofuelExtractor(this);
	}

	public override RGD_Extractor GetSave()
	{
		if (!hasBeenPlaced)
		{
			return null;
		}
		return new RGD_BiofuelExtactor(this);
	}
}
