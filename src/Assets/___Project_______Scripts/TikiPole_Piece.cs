/*
 * Base class for tiki totem pieces, each with a block and a piece index. Its helpers find the
 * pieces stacked under a piece, check their top-down order against a target sequence, and look up
 * a piece by its index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TikiPole_Piece : MonoBehaviour
{
	public enum TIKIPIECEINDEX
	{
		FEET,
		MID1,
		MID2,
		HEAD
	}

	public Block block;

	[SerializeField]
	private TIKIPIECEINDEX tikiPoleIndex;

	protected bool DoesOrderMatch(TikiPole_Piece[] tikiPoles, TIKIPIECEINDEX[] targetTikiPoleStructure)
	{
		if (tikiPoles.Length != targetTikiPoleStructure.Length)
		{
			return false;
		}
		for (int i = 0; i < tikiPoles.Length; i++)
		{
			TikiPole_Piece tikiPole_Piece = tikiPoles[i];
			if (tikiPole_Piece == null)
			{
				return false;
			}
			if (tikiPole_Piece.tikiPoleIndex != targetTikiPoleStructure[i])
			{
				return false;
			}
		}
		return true;
	}

	protected TikiPole_Piece GetTikiPieceByTikiIndex(TikiPole_Piece[] tikis, TIKIPIECEINDEX index)
	{
		TikiPole_Piece[] array = tikis;
		foreach (TikiPole_Piece tikiPole_Piece in array)
		{
			// Returns the first piece with the given index, or null if none has it.
			if (tikiPole_Piece.tikiPoleIndex == index)
			{
				return tikiPole_Piece;
			}
		}
		return null;
	}

	protected TikiPole_Piece[] FindTikisUnderneath(float range, bool includeSelf = true)
	{
		// RaycastAll returns hits in no set order, so they are sorted by distance to list the
		// nearest pieces first, top to bottom.
		RaycastHit[] array = Physics.RaycastAll(base.transform.position, Vector3.down, range, LayerMasks.MASK_Block, QueryTriggerInteraction.Ignore);
		Array.Sort(array, (RaycastHit x, RaycastHit y) => x.distance.CompareTo(y.distance));
		List<TikiPole_Piece> list = new List<TikiPole_Piece>();
		RaycastHit[] array2 = array;
		foreach (RaycastHit raycastHit in array2)
		{
			if (raycastHit.collider != null)
			{
				// The piece component is looked up on the parent of the collider that was hit.
				TikiPole_Piece component = raycastHit.collider.transform.parent.GetComponent<TikiPole_Piece>();
				if (component != null)
				{
					list.Add(component);
				}
			}
		}
		if (includeSelf)
		{
			// This piece goes first, so a call from the head yields a head-first list.
			list.Insert(0, this);
		}
		return list.ToArray();
	}
}
