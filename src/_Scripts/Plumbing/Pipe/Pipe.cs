/*
 * Pipe piece that keeps itself in groups of connected pipes. On placement it registers its snapped
 * grid position with PipeGroupManager, finds neighbouring pipes at fixed offsets, and then joins,
 * merges or creates a group. On removal it untracks itself, drops its group and flood-fills the
 * remaining pipes into new groups, destroying any group that is not stable. The Log and Simulate
 * methods run the same paths for debugging.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pipe : MonoBehaviour
{
	[SerializeField]
	private BitmaskTile bitmaskTile;

	public Block_Pipe block_Pipe;

	[HideInInspector]
	public bool isAboutToBeDestroyed = false;

	[HideInInspector]
	public PipeGroup pipeGroup;

	[HideInInspector]
	public Vector3 snappedBuildingPosition;

	public void OnPipePlaced()
	{
		// The position is snapped so that neighbours probed at fixed offsets land on the same keys
		// PipeGroupManager tracks.
		snappedBuildingPosition = base.transform.position;
		BlockCreator.SnapBuildPositionWorldToLocalLockedPivot(ref snappedBuildingPosition);
		PipeGroupManager.TrackPipe(snappedBuildingPosition, this);
		ExtensionMethods.SetActiveSafe(base.gameObject, true);
		List<Pipe> nearbyPipes = GetNearbyPipes();
		MergeIntoNearbyPipeGroup(nearbyPipes);
	}

	public void OnPipeRemoved()
	{
		PipeGroupManager.UntrackPipe(snappedBuildingPosition);
		ExtensionMethods.SetActiveSafe(base.gameObject, false);
		DisconnectFromPipeGroup();
	}

	public void MergeIntoNearbyPipeGroup(List<Pipe> nearbyPipes)
	{
		List<PipeGroup> list = new List<PipeGroup>();
		// nearbyPipes may be null here, since GetNearbyPipes returns null when it finds nothing.
		if (nearbyPipes.ContainsItems())
		{
			foreach (Pipe item in nearbyPipes)
			{
				PipeGroup pipeGroup = item.pipeGroup;
				if (pipeGroup != null)
				{
					list.AddUniqueOnly(pipeGroup);
				}
			}
		}
		if (list.ContainsItems())
		{
			// If all neighbours share one group, the pipe joins it. If there are several groups,
			// the first absorbs this pipe and then the pipes of each other group, each copied
			// before that group is removed. Neighbours in groups A, B and B give [A, B], and A
			// ends with this pipe plus all of B.
			if (list.Count == 1)
			{
				list[0].AddPipe(this);
				return;
			}
			PipeGroup pipeGroup2 = list[0];
			pipeGroup2.AddPipe(this);
			for (int i = 1; i < list.Count; i++)
			{
				List<Pipe> pipesCopy = list[i].GetPipesCopy();
				PipeGroupManager.RemovePipeGroup(list[i]);
				pipeGroup2.AddPipes(pipesCopy);
			}
		}
		else
		{
			// With no grouped neighbour, the pipe starts a group of its own.
			PipeGroup pipeGroup3 = PipeGroupManager.CreateNewPipeGroup();
			pipeGroup3.AddPipe(this);
		}
	}

	public List<Pipe> GetNearbyPipes()
	{
		List<Pipe> list = new List<Pipe>();
		// Neighbours are probed 1.5 units away horizontally and 1.21 units up or down from the
		// snapped position.
		Pipe item = PipeGroupManager.GetPipeFromPosition(snappedBuildingPosition + Vector3.forward * 1.5f);
		Pipe item2 = PipeGroupManager.GetPipeFromPosition(snappedBuildingPosition - Vector3.forward * 1.5f);
		Pipe item3 = PipeGroupManager.GetPipeFromPosition(snappedBuildingPosition - Vector3.right * 1.5f);
		Pipe item4 = PipeGroupManager.GetPipeFromPosition(snappedBuildingPosition + Vector3.right * 1.5f);
		Pipe item5 = PipeGroupManager.GetPipeFromPosition(snappedBuildingPosition + Vector3.up * 1.21f);
		Pipe item6 = PipeGroupManager.GetPipeFromPosition(snappedBuildingPosition - Vector3.up * 1.21f);
		// With a bitmask tile, a neighbour that also has one is dropped unless its slot survives
		// ExcludeOutOfSightNeighbours. Slot 0 is forward, 3 back, 1 left, 2 right, 4 up and 5
		// down. Neighbours without a tile are kept.
		if (bitmaskTile != null)
		{
			BitmaskTile[] neighbours = bitmaskTile.GetNeighbours();
			bitmaskTile.ExcludeOutOfSightNeighbours(ref neighbours);
			if ((bool)item && item.bitmaskTile != null && !neighbours[0])
			{
				item = null;
			}
			if ((bool)item2 && item2.bitmaskTile != null && !neighbours[3])
			{
				item2 = null;
			}
			if ((bool)item3 && item3.bitmaskTile != null && !neighbours[1])
			{
				item3 = null;
			}
			if ((bool)item4 && item4.bitmaskTile != null && !neighbours[2])
			{
				item4 = null;
			}
			if ((bool)item5 && item5.bitmaskTile != null && !neighbours[4])
			{
				item5 = null;
			}
			if ((bool)item6 && item6.bitmaskTile != null && !neighbours[5])
			{
				item6 = null;
			}
		}
		list.AddUniqueOnly(item);
		list.AddUniqueOnly(item2);
		list.AddUniqueOnly(item3);
		list.AddUniqueOnly(item4);
		list.AddUniqueOnly(item5);
		list.AddUniqueOnly(item6);
		// Returns null rather than an empty list when no neighbour is kept.
		if (!list.ContainsItems())
		{
			return null;
		}
		return list;
	}

	/// <summary>
	/// Depth-first walk where the shared list also serves as the visited set, so each pipe is added
	/// once and cycles end. The recursion depth grows with the length of a pipe run.
	/// </summary>
	private void FloodFill(List<Pipe> pipesInFloodFill)
	{
		if (pipesInFloodFill == null)
		{
			pipesInFloodFill = new List<Pipe>();
		}
		if (!pipesInFloodFill.Contains(this))
		{
			pipesInFloodFill.Add(this);
			List<Pipe> nearbyPipes = GetNearbyPipes();
			if (nearbyPipes.ContainsItems())
			{
				for (int i = 0; i < nearbyPipes.Count; i++)
				{
					nearbyPipes[i].FloodFill(pipesInFloodFill);
				}
			}
		}
	}

	private void DisconnectFromPipeGroup()
	{
		// Takes the group's members minus this pipe before the group is removed from the manager.
		List<Pipe> list = null;
		if (pipeGroup != null)
		{
			list = pipeGroup.GetPipesCopy();
			list.Remove(this);
		}
		PipeGroupManager.RemovePipeGroup(pipeGroup);
		if (list == null || !list.ContainsItems())
		{
			return;
		}
		List<PipeGroup> list2 = new List<PipeGroup>();
		for (int i = 0; i < list.Count; i++)
		{
			Pipe pipe = list[i];
			// A fill starts only from a pipe whose pipeGroup is null at that moment. Because
			// OnPipeRemoved untracks this pipe first, fills cannot pass through it. Removing B
			// from A-B-C therefore yields fills {A} and {C}.
			if (pipe.pipeGroup == null)
			{
				List<Pipe> list3 = new List<Pipe>();
				pipe.FloodFill(list3);
				PipeGroup pipeGroup = PipeGroupManager.CreateNewPipeGroup();
				pipeGroup.AddPipes(list3);
				list2.Add(pipeGroup);
			}
		}
		if (list2.ContainsItems())
		{
			for (int j = 0; j < list2.Count; j++)
			{
				PipeGroup pipeGroup2 = list2[j];
				// Any new group that is not stable is destroyed as a whole.
				if (!pipeGroup2.IsStable())
				{
					pipeGroup2.DestroyGroup();
				}
			}
		}
	}

	/// <summary>
	/// Debug aid that logs each neighbour and draws a green ray to it for 5 seconds.
	/// </summary>
	private void LogNearbyPipes()
	{
		Helper.ClearConsole();
		List<Pipe> nearbyPipes = GetNearbyPipes();
		if (nearbyPipes == null)
		{
			Debug.Log("Could not find any nearby pipes");
			return;
		}
		foreach (Pipe item in nearbyPipes)
		{
			Debug.Log("Connected to: " + item.gameObject.name);
			Debug.DrawRay(base.transform.position, item.transform.position - base.transform.position, Color.green, 5f);
		}
	}

	/// <summary>
	/// Debug aid that logs every pipe reached by a flood fill and draws a ray to each one.
	/// </summary>
	private void LogFloodFill()
	{
		Helper.ClearConsole();
		List<Pipe> pipesInFloodFill = new List<Pipe>();
		FloodFill(pipesInFloodFill);
		if (pipesInFloodFill.ContainsItems())
		{
			for (int i = 0; i < pipesInFloodFill.Count; i++)
			{
				Debug.Log("Flood filled to: " + pipesInFloodFill[i].gameObject.name);
				Debug.DrawRay(base.transform.position, pipesInFloodFill[i].transform.position - base.transform.position, Color.green, 5f);
			}
		}
		else
		{
			Debug.Log("Could not find any pipes in floodfill");
		}
	}

	/// <summary>
	/// Runs the placement path by hand.
	/// </summary>
	private void SimulatePipePlaced()
	{
		OnPipePlaced();
	}

	private void SimulatePipeRemoved()
	{
		OnPipeRemoved();
	}
}
