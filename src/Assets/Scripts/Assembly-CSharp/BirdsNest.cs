using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class BirdsNest : MonoBehaviour_Network, IBlockPlaced
{
	public static List<BirdsNest> AllNests = new List<BirdsNest>();

	public GameObject[] eggs;

	public GameObject[] feathers;

	[HideInInspector]
	public bool Occuppied;

	void IBlockPlaced.OnBlockPlaced()
	{
		AllNests.Add(this);
		NetworkIDManager.AddNetworkID(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		AllNests.Remove(this);
		NetworkIDManager.RemoveNetworkID(this);
	}

	public void LayEgg(int numberOfEggs)
	{
		SetItemsActive(eggs, numberOfEggs);
	}

	public void LayFeather(int numberOfFeathers)
	{
		SetItemsActive(feathers, numberOfFeathers);
	}

	private void SetItemsActive(GameObject[] items, int count)
	{
		for (int i = 0; i < items.Length && i < count; i++)
		{
			items[i].SetActive(true);
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.BirdsNest_LayEgg:
			LayEgg((msg as Message_Birdnest_Lay).numberOfItems);
			return false;
		case Messages.BirdsNest_LayFeather:
			LayFeather((msg as Message_Birdnest_Lay).numberOfItems);
			return false;
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
