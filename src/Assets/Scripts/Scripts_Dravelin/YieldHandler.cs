using System.Collections.Generic;
using UnityEngine;

public class YieldHandler : MonoBehaviour
{
	[SerializeField]
	private Cost[] yieldAsset = new Cost[0];

	private List<Cost> yield;

	public List<Cost> Yield
	{
		get
		{
			if (yield == null)
			{
				yield = new List<Cost>(yieldAsset);
			}
			return yield;
		}
	}

	public void CollectYield(Network_Player player)
	{
		if (Yield.Count == 0)
		{
			return;
		}
		Cost cost = Yield[Yield.Count - 1];
		player.Inventory.AddItem(cost.item.UniqueName, cost.amount);
		RemoveYield();
	}

	public void RemoveYield()
	{
		if (Yield.Count > 0)
		{
			Yield.RemoveAt(Yield.Count - 1);
		}
	}

	public void RestoreYield(int toYieldAmount)
	{
		yield = new List<Cost>(yieldAsset);
		int removed = Mathf.Clamp(yield.Count - toYieldAmount, 0, yield.Count);
		yield.RemoveRange(yield.Count - removed, removed);
	}
}
