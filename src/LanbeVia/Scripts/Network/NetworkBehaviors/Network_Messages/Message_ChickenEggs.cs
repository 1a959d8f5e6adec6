/*
 * Packs the given networked eggs into a saved egg record. On the receiving side, it lays each
 * non-null recorded egg again at its raft-local position and object index.
 */
using System;
using UnityEngine;

[Serializable]
public class Message_ChickenEggs : Message_NetworkBehaviour
{
	public RGD_Chicken_Eggs rgdChickenEggs;

	public Message_ChickenEggs(Messages type, MonoBehaviour_Network behaviour, PickupItem_Networked[] eggs)
		: base(type, behaviour)
	{
		rgdChickenEggs = new RGD_Chicken_Eggs(eggs);
	}

	public void RestoreEggs()
	{
		ObjectManager value = ComponentManager<ObjectManager>.Value;
		// Without the object manager, nothing is restored and an error is logged.
		if (value == null)
		{
			Debug.LogError("Can't restore eggs because object manager is null");
			return;
		}
		if (rgdChickenEggs.rgdEggs.ContainsItems())
		{
			RGD_Egg[] array = rgdChickenEggs.rgdEggs;
			foreach (RGD_Egg rGD_Egg in array)
			{
				if (rGD_Egg != null)
				{
					value.Object_Chicken.LayEgg(rGD_Egg.localRaftPosition.Value, rGD_Egg.eggObjectIndex);
				}
			}
		}
	}
}
