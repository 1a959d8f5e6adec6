using System.Collections.Generic;
using UnityEngine;

public class Shark : MonoBehaviour_NetworkTick
{
	public Network_Entity entityComponent;

	public Material sharkMaterial;

	public Transform globalBuoyancyParent;

	public List<Item_Base> yield = new List<Item_Base>();

	[HideInInspector]
	public SharkState state;

	[HideInInspector]
	public bool bitingRaft;

	[HideInInspector]
	public Block targetBlock;

	public void ChangeState(SharkState newState)
	{
		state = newState;
		if (state != SharkState.AttackRaft)
		{
			bitingRaft = false;
			targetBlock = null;
		}
	}

	public void RemoveYield()
	{
		if (yield.Count > 0)
		{
			yield.RemoveAt(yield.Count - 1);
		}
	}
}
