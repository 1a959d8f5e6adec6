/*
 * A network message that records which of a nest's eggs and feathers are active, one flag per
 * object in the same order as the nest's arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class Message_Birdnest_Create : Message_NetworkBehaviour
{
	public bool[] activeEggs;

	public bool[] activeFeathers;

	public Message_Birdnest_Create(Messages type, BirdsNest nest)
		: base(type, nest)
	{
		activeEggs = new bool[nest.eggs.Length];
		for (int i = 0; i < activeEggs.Length; i++)
		{
			activeEggs[i] = nest.eggs[i].activeInHierarchy;
		}
		activeFeathers = new bool[nest.feathers.Length];
		for (int j = 0; j < activeFeathers.Length; j++)
		{
			activeFeathers[j] = nest.feathers[j].activeInHierarchy;
		}
	}
}
