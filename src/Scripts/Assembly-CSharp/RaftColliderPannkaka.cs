/*
 * Approximates the raft floor with one large box collider instead of one per block.
 * GenerateCollision first clears the data and destroys colliders from the previous run. It then
 * builds a BlockData for each position the collision manager reports and derives grid counts from
 * the raft bounds. Next it walks rows of 1.5-unit cells from the bottom-left corner, recording the
 * unbroken run of blocks along +x for every row that starts on a block. The rows are merged into
 * one MergeData whose box spans the average run length and covers the leading rows that are at
 * least that long.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlockData
{
	public Vector3 pos = Vector3.zero;

	public bool isMerged;

	public bool isInLine;
}

[System.Serializable]
public class MergeData
{
	public BoxCollider mergeCollider;

	private Vector2 dimensions = Vector2.zero;

	/// <summary>
	/// Run length shared by all merged lines, computed with integer division.
	/// </summary>
	public int averageLenght;

	public List<LineData> mergedLines;

	public MergeData(int p_averageLength)
	{
		mergedLines = new List<LineData>();
		averageLenght = p_averageLength;
	}

	public Vector2 GetDimensions()
	{
		return dimensions;
	}
}

[System.Serializable]
public class LineData
{
	public BlockData startBlock;

	public BlockData lastBlock;

	private Vector3 dir;

	public BoxCollider lineCollider;

	public List<BlockData> blocksInLine;

	public LineData(Vector2 p_dir)
	{
		blocksInLine = new List<BlockData>();
		// Stored as a Vector3 with zero z; the only caller passes (1,0), meaning +x in blockParent
		// space.
		dir = p_dir;
	}

	public Vector3 GetDirection()
	{
		return dir;
	}
}

public class RaftColliderPannkaka : MonoBehaviour
{
	[SerializeField]
	private Transform blockParent;

	[SerializeField]
	private Transform pannkaksParent;

	private RaftCollisionManager collManager;

	[SerializeField]
	private RaftBounds raftBounds;

	private int widthCount;

	private int lengthCount;

	private int heightCount;

	[SerializeField]
	private List<BlockData> allBlocks = new List<BlockData>();

	[SerializeField]
	private List<LineData> allLines = new List<LineData>();

	[SerializeField]
	private List<BlockData> mergedBlocks = new List<BlockData>();

	[SerializeField]
	private List<BlockData> unmergedBlocks = new List<BlockData>();

	[SerializeField]
	private List<MergeData> mergeDatas = new List<MergeData>();

	private void Start()
	{
		collManager = ComponentManager<RaftCollisionManager>.Value;
	}

	private void Update()
	{
	}

	public void GenerateCollision()
	{
		PreWarmAllBlocks();
		StartMergeCalculation();
	}

	private void PreWarmAllBlocks()
	{
		allBlocks.Clear();
		for (int k = 0; k < allLines.Count; k++)
		{
			if (allLines[k].lineCollider != null)
			{
				Object.Destroy(allLines[k].lineCollider);
			}
		}
		allLines.Clear();
		mergedBlocks.Clear();
		unmergedBlocks.Clear();
		for (int j = 0; j < mergeDatas.Count; j++)
		{
			if (mergeDatas[j].mergeCollider != null)
			{
				Object.Destroy(mergeDatas[j].mergeCollider);
			}
		}
		mergeDatas.Clear();
		List<Vector3> blockPositions = collManager.GetBlockPositions();
		for (int i = 0; i < blockPositions.Count; i++)
		{
			BlockData blockData = new BlockData();
			blockData.pos = blockPositions[i];
			allBlocks.Add(blockData);
		}
		// Cell counts from the bounds: a width of 4.5 rounds up to 5, and 5 / 1.5 truncates to 3
		// cells.
		widthCount = (int)(Mathf.CeilToInt(raftBounds.Width) / 1.5f);
		lengthCount = (int)(Mathf.CeilToInt(raftBounds.Length) / 1.5f);
		heightCount = BlockCreator.FloorCount + 1;
	}

	public void StartMergeCalculation()
	{
		Vector3 worldPosition = raftBounds.BottomLeft;
		worldPosition = blockParent.InverseTransformPoint(worldPosition);
		worldPosition.y = 0f;
		// Moves half a block (0.75) in x and z from the bounds corner, onto the center of the
		// first cell.
		worldPosition += Vector3.forward * 0.75f + Vector3.right * 0.75f;
		CreateLines(worldPosition);
		MergeLines(allLines);
	}

	private void CreateLines(Vector3 p_startPos)
	{
		for (int i = 0; i < lengthCount; i++)
		{
			LineData lineData = new LineData(new Vector3(1f, 0f));
			// Each row is 1.5 further along local forward; a row whose first cell is empty
			// produces no line.
			BlockData blockDataFromGridPos = GetBlockDataFromGridPos(p_startPos + Vector3.forward * 1.5f * (float)i);
			lineData.startBlock = blockDataFromGridPos;
			if (lineData.startBlock != null)
			{
				CheckLine(lineData);
				allLines.Add(lineData);
			}
			else
			{
				lineData = null;
			}
		}
	}

	private void CheckLine(LineData p_Line)
	{
		// Walks up to widthCount cells along the line and stops at the first gap. lastBlock is set
		// only when a gap ends the run, so a run that fills all widthCount cells leaves it null.
		for (int i = 0; i < widthCount; i++)
		{
			Vector3 p_pos = p_Line.startBlock.pos + p_Line.GetDirection() * 1.5f * (float)i;
			BlockData blockDataFromGridPos = GetBlockDataFromGridPos(p_pos);
			if (blockDataFromGridPos != null)
			{
				blockDataFromGridPos.isInLine = true;
				p_Line.blocksInLine.Add(blockDataFromGridPos);
				continue;
			}
			p_Line.lastBlock = p_Line.blocksInLine[p_Line.blocksInLine.Count - 1];
			break;
		}
	}

	private void CreateLineCollider(LineData p_line)
	{
		BoxCollider boxCollider = pannkaksParent.gameObject.AddComponent<BoxCollider>();
		Vector3 size = Vector3.zero;
		size.y = 0.75f;
		size.z = 1.5f;
		// The length along the line is the block count times 1.5, with a fixed depth of 1.5 and
		// height of 0.75. The center lies midway between the first and last block, converted from
		// blockParent space to pannkaksParent space.
		size += p_line.GetDirection() * (float)p_line.blocksInLine.Count * 1.5f;
		Vector3 vector = (p_line.startBlock.pos + p_line.blocksInLine[p_line.blocksInLine.Count - 1].pos) / 2f;
		Vector3 worldPosition = blockParent.TransformPoint(vector);
		boxCollider.size = size;
		boxCollider.center = pannkaksParent.InverseTransformPoint(worldPosition);
		p_line.lineCollider = boxCollider;
	}

	private void CreateMergeDataCollider(MergeData p_mergeData)
	{
		BoxCollider boxCollider = pannkaksParent.gameObject.AddComponent<BoxCollider>();
		Vector3 size = Vector3.zero;
		size.y = 0.75f;
		size.x = (float)p_mergeData.averageLenght * 1.5f;
		size.z = (float)p_mergeData.mergedLines.Count * 1.5f;
		boxCollider.size = size;
		if (p_mergeData.mergedLines.Count > 0)
		{
			Vector3 vector = (p_mergeData.mergedLines[0].startBlock.pos + p_mergeData.mergedLines[p_mergeData.mergedLines.Count - 1].startBlock.pos) / 2f;
			// Starts at the midpoint of the first and last line starts, then shifts along +x by
			// half the span between the first and last cell centers; an averageLenght of 4 shifts
			// by 2.25.
			vector += Vector3.right * ((float)(p_mergeData.averageLenght - 1) * 1.5f / 2f);
			boxCollider.center = pannkaksParent.InverseTransformPoint(blockParent.TransformPoint(vector));
		}
		p_mergeData.mergeCollider = boxCollider;
	}

	private void MergeLines(List<LineData> p_lines)
	{
		// Example: runs of 5, 5 and 2 give an average of 4, so the first two lines are merged and
		// the loop stops at the third.
		int averageLineLenght = GetAverageLineLenght(p_lines);
		int p_longestLineLength = 0;
		int p_shortestLineLength = 9999;
		CheckLongestAndShortestLine(p_lines, ref p_longestLineLength, ref p_shortestLineLength);
		Debug.Log("averageLine" + averageLineLenght);
		MergeData mergeData = new MergeData(averageLineLenght);
		mergeDatas.Add(mergeData);
		for (int i = 0; i < p_lines.Count; i++)
		{
			// Lines are taken in row order, and the first one shorter than the average ends the
			// merge, even if later rows are long.
			if (p_lines[i].blocksInLine.Count < averageLineLenght)
			{
				break;
			}
			mergeData.mergedLines.Add(p_lines[i]);
		}
		CreateMergeDataCollider(mergeData);
	}

	private int GetAverageLineLenght(List<LineData> p_lines)
	{
		int num = 0;
		int count = p_lines.Count;
		for (int i = 0; i < p_lines.Count; i++)
		{
			num += p_lines[i].blocksInLine.Count;
		}
		// Empty input returns 0 instead of dividing by zero.
		if (count == 0)
		{
			return 0;
		}
		Debug.Log("Amount of blocks" + num + "calculated avergeLine" + num / count);
		return num / count;
	}

	private void CheckLongestAndShortestLine(List<LineData> p_lines, ref int p_longestLineLength, ref int p_shortestLineLength)
	{
		for (int i = 0; i < p_lines.Count; i++)
		{
			int count = p_lines[i].blocksInLine.Count;
			if (count > p_longestLineLength)
			{
				p_longestLineLength = count;
			}
			else if (count < p_shortestLineLength)
			{
				p_shortestLineLength = count;
			}
		}
	}

	private bool ContainsGridPos(Vector3 pos)
	{
		for (int i = 0; i < allBlocks.Count; i++)
		{
			// A match within 0.05 units absorbs small float differences from stepping the 1.5-unit
			// grid.
			if (Vector3.Distance(allBlocks[i].pos, pos) <= 0.05f)
			{
				return true;
			}
		}
		return false;
	}

	private BlockData GetBlockDataFromGridPos(Vector3 pos)
	{
		for (int i = 0; i < allBlocks.Count; i++)
		{
			// Linear scan that returns the first block within 0.05 units, or null if none is that
			// close.
			if (Vector3.Distance(allBlocks[i].pos, pos) <= 0.05f)
			{
				return allBlocks[i];
			}
		}
		return null;
	}
}
