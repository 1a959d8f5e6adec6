/*
 * Counts fuel units and a burn timer, showing one model per unit and playing particles and sound
 * while burning. Its owner must call UpdateFuel each frame. Only the host advances the timer,
 * spending one unit every burnTimePerFuel seconds, stopping when empty and raising
 * OnFuelRemovedEvent. A negative maxFuel is treated as unlimited: the count starts negative,
 * reports int.MaxValue and counts as full.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class Fuel : MonoBehaviour
{
	public delegate void OnFuelRemoved();

	public Item_Base fuelItem;

	[SerializeField]
	private List<GameObject> fuelModels;

	[SerializeField]
	private int maxFuel = 1;

	private float burnTimePerFuel = 50f;

	[SerializeField]
	private ParticleSystem particleSystem;

	[SerializeField]
	private StudioEventEmitter eventEmitter;

	private int fuelCount;

	private bool burningFuel;

	private float burnTimer;

	public int MaxFuel
	{
		get
		{
			return maxFuel;
		}
	}

	public event OnFuelRemoved OnFuelRemovedEvent;

	private void Awake()
	{
		if (maxFuel < 0)
		{
			fuelCount = maxFuel;
		}
		RefreshFuelModels();
	}

	public void UpdateFuel()
	{
		if (particleSystem != null)
		{
			if (burningFuel)
			{
				particleSystem.PlaySafe();
			}
			else
			{
				particleSystem.StopSafe();
			}
		}
		if (eventEmitter != null)
		{
			if (burningFuel)
			{
				eventEmitter.PlaySafe();
			}
			else
			{
				eventEmitter.StopSafe();
			}
		}
		if (!Dravelin_Network.IsHost || fuelCount <= 0 || !burningFuel)
		{
			return;
		}
		burnTimer += Time.deltaTime;
		if (!(burnTimer >= burnTimePerFuel))
		{
			return;
		}
		// Subtracting keeps the overshoot; for example, a timer of 52 with 50 seconds per unit
		// leaves 2.
		burnTimer -= burnTimePerFuel;
		fuelCount--;
		if (fuelCount <= 0)
		{
			burnTimer = 0f;
			StopBurning();
		}
		RefreshFuelModels();
		if (this.OnFuelRemovedEvent != null)
		{
			this.OnFuelRemovedEvent();
		}
	}

	private void OnValidate()
	{
		if (fuelModels != null && fuelModels.Count > 0)
		{
			// Trims extra models so the list has at most maxFuel entries.
			while (fuelModels.Count > maxFuel)
			{
				fuelModels.RemoveAt(fuelModels.Count - 1);
			}
		}
	}

	public void SetFuelCount(int count)
	{
		fuelCount = count;
	}

	public void ForceSetTimer(float value)
	{
		burnTimer = value;
		// Spends a unit per whole burn period; for example, 120 seconds removes two units and
		// leaves 20.
		while (burnTimer >= burnTimePerFuel)
		{
			burnTimer -= burnTimePerFuel;
			fuelCount--;
		}
		RefreshFuelModels();
	}

	public void IncrementTimer(float amount)
	{
		burnTimer += amount;
	}

	public float GetTimer()
	{
		return burnTimer;
	}

	public float GetBurningNormal()
	{
		return burnTimer / burnTimePerFuel;
	}

	public int GetFuelCount()
	{
		if (fuelCount < 0)
		{
			return int.MaxValue;
		}
		return fuelCount;
	}

	public float GetBurnSecondsLeft()
	{
		// Adds the whole remaining units to the rest of the current one. For example, 3 units with
		// 10 seconds burnt gives 100 + 40 = 140.
		return burnTimePerFuel * (float)(fuelCount - 1) + (burnTimePerFuel - burnTimer);
	}

	public void AddFuel(int amount)
	{
		// With a non-negative maxFuel, the count stays between 0 and maxFuel.
		fuelCount = Mathf.Clamp(fuelCount + amount, 0, maxFuel);
		if (fuelCount <= 0)
		{
			burnTimer = 0f;
			StopBurning();
		}
		RefreshFuelModels();
	}

	public bool HasMaxFuel()
	{
		if (MaxFuel < 0)
		{
			return true;
		}
		if (fuelCount < 0)
		{
			return true;
		}
		return fuelCount == maxFuel;
	}

	public bool IsBurning()
	{
		return burningFuel;
	}

	public void StartBurning()
	{
		// A negative, unlimited count may still start burning; only zero blocks it.
		if (!burningFuel && fuelCount != 0)
		{
			burningFuel = true;
		}
	}

	public void StopBurning()
	{
		burningFuel = false;
	}

	private void RefreshFuelModels()
	{
		if (fuelModels == null || fuelModels.Count == 0)
		{
			return;
		}
		for (int i = 0; i < fuelModels.Count; i++)
		{
			// The first fuelCount models are shown and the rest hidden.
			if (i < fuelCount)
			{
				fuelModels[i].SetActive(true);
			}
			else
			{
				fuelModels[i].SetActive(false);
			}
		}
	}
}
