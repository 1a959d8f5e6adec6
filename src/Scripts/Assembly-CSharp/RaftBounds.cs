/*
 * Tracks the raft's walkable blocks and derives a rectangle for the raft's footprint from their
 * local positions. Blocks enter through Initialize, which adds every placed walkable block and
 * recomputes once, or through the block-placed event, which recomputes for each block;
 * RemovedWalkableBlocks takes them out. UpdateBounds moves this transform to the rectangle's
 * center and stores the width and length. The edge and corner properties are derived from that
 * center, the transform's axes and the half sizes. A counter of weight-bearing blocks rises and
 * falls with the list, and events report additions, removals and bounds updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaftBounds : MonoBehaviour
{
	public Action OnBoundsUpdate;

	public Action<Block, bool> OnAddWalkableBlock;

	public Action<List<Block>, bool> OnRemoveWalkableBlocks;

	[SerializeField]
	public List<Block> walkableBlocks = new List<Block>();

	private float width;

	private float length;

	/// <summary>
	/// Counts only tracked blocks whose index BlockIndexCountsAsWeight accepts.
	/// </summary>
	private int foundationCount;

	public Vector3 Left
	{
		get
		{
			return base.transform.position - RightDir * HalfWidth;
		}
	}

	public Vector3 Right
	{
		get
		{
			return base.transform.position + RightDir * HalfWidth;
		}
	}

	public Vector3 Top
	{
		get
		{
			return base.transform.position + ForwardDir * HalfLength;
		}
	}

	public Vector3 Bottom
	{
		get
		{
			return base.transform.position - ForwardDir * HalfLength;
		}
	}

	public Vector3 TopLeft
	{
		get
		{
			// Corners are the center plus or minus half the width along right and half the length
			// along forward. For example, width 4.5 and length 3 put TopLeft 2.25 left of and 1.5
			// ahead of Center.
			return Left + ForwardDir * HalfLength;
		}
	}

	public Vector3 TopRight
	{
		get
		{
			return Right + ForwardDir * HalfLength;
		}
	}

	public Vector3 BottomLeft
	{
		get
		{
			return Left - ForwardDir * HalfLength;
		}
	}

	public Vector3 BottomRight
	{
		get
		{
			return Right - ForwardDir * HalfLength;
		}
	}

	public Vector3 ForwardDir
	{
		get
		{
			return base.transform.forward;
		}
	}

	public Vector3 RightDir
	{
		get
		{
			return base.transform.right;
		}
	}

	public Vector3 UpDir
	{
		get
		{
			return base.transform.up;
		}
	}

	public Vector3 Center
	{
		get
		{
			return base.transform.position;
		}
	}

	public float Width
	{
		get
		{
			return width;
		}
	}

	public float Length
	{
		get
		{
			return length;
		}
	}

	public float HalfWidth
	{
		get
		{
			return Width / 2f;
		}
	}

	public float HalfLength
	{
		get
		{
			return Length / 2f;
		}
	}

	public int WalkableBlocksCount
	{
		get
		{
			return walkableBlocks.Count;
		}
	}

	public int FoundationCount
	{
		get
		{
			return foundationCount;
		}
		set
		{
			foundationCount = value;
		}
	}

	private void Awake()
	{
		ComponentManager<RaftBounds>.Value = this;
		BlockCreator.PlaceBlockCallStack += OnCreateBlock;
	}

	private void Start()
	{
		// Without a GameManager, the bounds are computed here from whatever is already in the
		// list.
		if (GameManager.Singleton == null)
		{
			UpdateBounds();
		}
	}

	private void OnDestroy()
	{
		BlockCreator.PlaceBlockCallStack -= OnCreateBlock;
	}

	private void OnDrawGizmosSelected()
	{
		float num = 0.1f;
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(Center, num);
		Gizmos.color = new Color(1f, 0.4f, 0f, 1f);
		Gizmos.DrawSphere(Left, num);
		Gizmos.DrawSphere(Right, num);
		Gizmos.DrawSphere(Top, num);
		Gizmos.DrawSphere(Bottom, num);
		Gizmos.DrawSphere(TopLeft, num);
		Gizmos.DrawSphere(TopRight, num);
		Gizmos.DrawSphere(BottomLeft, num);
		Gizmos.DrawSphere(BottomRight, num);
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(BottomLeft, TopLeft);
		Gizmos.DrawLine(TopLeft, TopRight);
		Gizmos.DrawLine(TopRight, BottomRight);
		Gizmos.DrawLine(BottomRight, BottomLeft);
	}

	public void Initialize()
	{
		List<Block> placedBlocks = BlockCreator.GetPlacedBlocks();
		for (int i = 0; i < placedBlocks.Count; i++)
		{
			Block block = placedBlocks[i];
			// Per-block recomputes are skipped here; a single UpdateBounds runs after the loop.
			if (!(block == null) && block.IsWalkable())
			{
				AddWalkableBlock(block, replicating: false, updateBounds: false);
			}
		}
		UpdateBounds();
	}

	public void ClearWalkableBlocks()
	{
		if (walkableBlocks != null)
		{
			walkableBlocks.Clear();
			FoundationCount = 0;
		}
	}

	public void AddWalkableBlock(Block block, bool replicating, bool updateBounds)
	{
		// A block already in the list is ignored: the count, the bounds and the event are all left
		// untouched.
		if (!walkableBlocks.Contains(block))
		{
			walkableBlocks.Add(block);
			if (BlockIndexCountsAsWeight(block.buildableItem.UniqueIndex))
			{
				FoundationCount++;
			}
			if (updateBounds)
			{
				UpdateBounds();
			}
			if (OnAddWalkableBlock != null)
			{
				OnAddWalkableBlock(block, replicating);
			}
		}
	}

	public void UpdateBounds()
	{
		// An empty list leaves the width, length and position as they were.
		if (walkableBlocks.Count == 0)
		{
			return;
		}
		float num = float.MaxValue;
		float num2 = float.MaxValue;
		float num3 = float.MinValue;
		float num4 = float.MinValue;
		Transform transform = null;
		// When an entry is removed, i is stepped back so the element that shifts into its slot is
		// still visited.
		for (int i = 0; i < walkableBlocks.Count; i++)
		{
			Block block = walkableBlocks[i];
			if (block == null)
			{
				if (block.buildableItem.UniqueIndex == 2 || block.buildableItem.UniqueIndex == 189)
				{
					FoundationCount--;
				}
				walkableBlocks.RemoveAt(i);
				i--;
				continue;
			}
			if (transform == null)
			{
				// The parent of the first valid block is the space the extents are measured in,
				// and it later turns the center back into world space.
				transform = block.transform.parent;
			}
			Vector3 vector = block.transform.localPosition;
			if (vector.x < num)
			{
				num = vector.x;
			}
			if (vector.x > num3)
			{
				num3 = vector.x;
			}
			if (vector.z < num2)
			{
				num2 = vector.z;
			}
			if (vector.z > num4)
			{
				num4 = vector.z;
			}
		}
		// Extent plus one 1.5-unit block: blocks at local x 0 and 3 give a width of 4.5 and a
		// center x of 1.5.
		width = Mathf.Abs(num3 - num) + 1.5f;
		length = Mathf.Abs(num4 - num2) + 1.5f;
		// The center uses local height zero regardless of the blocks' heights.
		Vector3 localPosition = new Vector3((num + num3) / 2f, 0f, (num2 + num4) / 2f);
		base.transform.position = transform.TransformPoint(localPosition);
		if (OnBoundsUpdate != null)
		{
			OnBoundsUpdate();
		}
	}

	private bool BlockIndexCountsAsWeight(int index)
	{
		switch (index)
		{
		case 2:
		case 189:
		case 382:
		case 383:
		case 387:
			return true;
		default:
			return false;
		}
	}

	private void OnCreateBlock(Block block, Network_Player playerNetwork, bool replicating, int hotSlotIndex)
	{
		if (!(block == null) && block.IsWalkable())
		{
			// The event's replicating flag isn't forwarded; false is passed instead.
			AddWalkableBlock(block, replicating: false, updateBounds: true);
		}
	}

	public void RemovedWalkableBlocks(List<Block> removedBlocks)
	{
		if (!removedBlocks.ContainsItems())
		{
			return;
		}
		bool flag = false;
		List<Block> list = new List<Block>();
		for (int i = 0; i < removedBlocks.Count; i++)
		{
			Block block = removedBlocks[i];
			// Untracked blocks are skipped, so the bounds and the event change only when at least
			// one block was actually removed.
			if (!walkableBlocks.Contains(block))
			{
				continue;
			}
			list.Add(block);
			walkableBlocks.Remove(block);
			flag = true;
			if (BlockIndexCountsAsWeight(block.buildableItem.UniqueIndex))
			{
				FoundationCount--;
			}
		}
		if (flag)
		{
			UpdateBounds();
			if (OnRemoveWalkableBlocks != null)
			{
				// The event carries only the blocks that were removed, with false as its flag.
				OnRemoveWalkableBlocks(list, false);
			}
		}
	}
}
