/*
 * Translates numbers from saved data into the ones current code expects, and repairs objects whose
 * stored item index gets remapped. GetFixedObjectUniqueIndex picks the replacement index and
 * reports through a ref flag whether it changed anything. The two PerformObjectFix methods then do
 * follow-up work keyed on the old index: one works on saved block data that produced no live
 * block, and the other works on a block that was created. ConvertLandmarkPoolIndexNumber and
 * ConvertSpawnerAndSpawnableIndex rewrite other saved numbers in place through ref parameters.
 */
using UnityEngine;

public static class OutdatedObjectFixer
{
	/// <summary>
	/// Sets p_corrected to true only for indexes 96 and 128. For example, 128 returns 195, 96
	/// returns -1, and 50 returns 50 with p_corrected false.
	/// </summary>
	public static int GetFixedObjectUniqueIndex(int p_index, ref bool p_corrected)
	{
		p_corrected = true;
		int num = p_index;
		if (num != 96)
		{
			if (num != 128)
			{
				p_corrected = false;
				return p_index;
			}
		}
		else
		{
			return -1;
		}
		return 195;
	}

	/// <summary>
	/// Old index 96 maps to -1 in GetFixedObjectUniqueIndex, so its fix works on the saved
	/// RGD_Block rather than on a live block.
	/// </summary>
	public static void PerformObjectFixForNonCreatedBlock(int p_oldItemIndex, RGD_Block RGD_block)
	{
		if (p_oldItemIndex == 96)
		{
			OutdatedObjectFixer.FixFoundationArmorForNonCreatedBlock(RGD_block);
		}
	}

	/// <summary>
	/// Only old index 128, which GetFixedObjectUniqueIndex maps to 195, gets a fix on the created
	/// block.
	/// </summary>
	public static void PerformObjectFixForCreatedBlock(int p_oldItemIndex, Block p_block)
	{
		if (p_oldItemIndex == 128)
		{
			OutdatedObjectFixer.FixSharkTrophyToPlank(p_block);
		}
	}

	public static void FixFoundationArmorForNonCreatedBlock(RGD_Block rgdBlock)
	{
		if (rgdBlock == null)
		{
			return;
		}
		// The saved local position is snapped to the build grid and turned into world space
		// through lockedPivot. A unit box with half extents of 0.5 is then probed on the block
		// layer.
		Vector3 vector = rgdBlock.LocalBlockPosition;
		BlockCreator.SnapBuildPosition(ref vector);

		Collider[] array = Physics.OverlapBox(SingletonGeneric<GameManager>.Singleton.lockedPivot.TransformPoint(vector), new Vector3(
			0.5f,
			0.5f,
			0.5f), Quaternion.identity, (int)LayerMasks.MASK_Block);
		if (array != null && array.Length != 0)
		{
			bool flag = false;
			foreach (Collider collider in array)
			{
				// The first collider tagged Foundation decides the outcome. Its parent Block is
				// marked Reinforced, or the method returns with no warning when no Block is found
				// above it.
				if (collider.CompareTag("Foundation"))
				{
					Block componentInParent = collider.transform.GetComponentInParent<Block>();
					if (componentInParent == null)
					{
						return;
					}
					flag = true;
					componentInParent.Reinforced = true;
					return;
				}
			}
			// This is reached only when no overlapping collider carries the Foundation tag.
			if (!flag)
			{
				Debug.LogWarning("Could not find block component when placing armor");
			}
			return;
		}
		Debug.LogWarning("No foundations were found when placing armor");
	}

	public static void FixSharkTrophyToPlank(Block p_block)
	{
		// Item index 127 is placed into the first TrophyHolder among the block's children. A block
		// without one is left unchanged.
		Item_Base itemByIndex = ItemManager.GetItemByIndex(127);
		TrophyHolder componentInChildren = p_block.GetComponentInChildren<TrophyHolder>();
		if (componentInChildren != null)
		{
			componentInChildren.PlaceTrophy(null, itemByIndex);
		}
	}

	/// <summary>
	/// Rewrites p_number in place using a separate table for each asset bundle key. An empty key, a
	/// null or unlisted key, or a number outside the key's table leaves it unchanged. For example,
	/// "Landmark_Raft" with 4 becomes 21, while "Landmark" with 9 stays 9.
	/// </summary>
	public static void ConvertLandmarkPoolIndexNumber(ref int p_number, string p_assetBundleKey)
	{
		if (p_assetBundleKey == string.Empty)
		{
			return;
		}
		switch (p_assetBundleKey)
		{
		case "Landmark":
			switch (p_number)
			{
			case 0:
				p_number = 1;
				break;
			case 1:
				p_number = 2;
				break;
			case 2:
				p_number = 3;
				break;
			case 3:
				p_number = 4;
				break;
			case 4:
				p_number = 5;
				break;
			case 5:
				p_number = 10;
				break;
			case 6:
				p_number = 11;
				break;
			case 7:
				p_number = 13;
				break;
			case 8:
				p_number = 14;
				break;
			}
			break;
		case "Landmark_Raft":
			switch (p_number)
			{
			case 0:
				p_number = 15;
				break;
			case 1:
				p_number = 16;
				break;
			case 2:
				p_number = 17;
				break;
			case 3:
				p_number = 18;
				break;
			case 4:
				p_number = 21;
				break;
			}
			break;
		case "Landmark_Radar":
			if (p_number == 0)
			{
				p_number = 19;
			}
			break;
		case "Landmark_Fjutt":
			switch (p_number)
			{
			case 0:
				p_number = 20;
				break;
			case 1:
				p_number = 22;
				break;
			case 2:
				p_number = 23;
				break;
			case 3:
				p_number = 24;
				break;
			}
			break;
		case "Landmark_RadarSmall":
			switch (p_number)
			{
			case 0:
				p_number = 25;
				break;
			case 1:
				p_number = 26;
				break;
			case 2:
				p_number = 27;
				break;
			}
			break;
		case "Landmark_Big":
			switch (p_number)
			{
			case 0:
				p_number = 28;
				break;
			case 1:
				p_number = 29;
				break;
			case 2:
				p_number = 30;
				break;
			}
			break;
		case "Landmark_Pilot":
			if (p_number == 0)
			{
				p_number = 31;
			}
			break;
		}
	}

	/// <summary>
	/// Returns true only for spawner indexes 2, 3 and 4. Spawner 3 with spawnable 1 becomes spawner
	/// 7 with spawnable 0, and spawner 4 with spawnable 2 becomes spawner 6 with spawnable 0. Any
	/// other spawnable index under 3 or 4 passes through unchanged.
	/// </summary>
	public static bool ConvertSpawnerAndSpawnableIndex(
		ref int uniqueSpawnerIndex,
		ref uint uniqueSpawnableIndex)
	{
		switch (uniqueSpawnerIndex)
		{
		case 0:
		case 1:
		case 5:
			return false;
		case 2:
			return true;
		case 3:
			if (uniqueSpawnableIndex == 1U)
			{
				uniqueSpawnerIndex = 7;
				uniqueSpawnableIndex = 0U;
			}
			return true;
		case 4:
			if (uniqueSpawnableIndex == 2U)
			{
				uniqueSpawnerIndex = 6;
				uniqueSpawnableIndex = 0U;
			}
			return true;
		default:
			return false;
		}
	}
}
