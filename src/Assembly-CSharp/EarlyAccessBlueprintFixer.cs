using UnityEngine;

// Token: 0x0200040D RID: 1037
public class EarlyAccessBlueprintFixer : MonoBehaviour
{
	// Token: 0x0600284A RID: 10314 RVA: 0x000DACE8 File Offset: 0x000D8EE8
	private void Start()
	{
		// Only the host subscribes. On clients the handler never runs.
		if (Dravelin_Network.IsHost)
		{
			SaveAndLoad.LoadComplete += this.OnLoadComplete;
		}
	}

	private void OnDestroy()
	{
		// Removing a handler that was never added is a no-op, so clients can unsubscribe too.
		SaveAndLoad.LoadComplete -= this.OnLoadComplete;
	}

	// Token: 0x0600284B RID: 10315 RVA: 0x000DAD04 File Offset: 0x000D8F04
	private void OnLoadComplete()
	{
		Inventory_ResearchTable inventory_ResearchTable = ComponentManager<Inventory_ResearchTable>.Value;
		if (inventory_ResearchTable == null)
		{
			// Without a research table in the scene there is nothing to grant.
			return;
		}
		if (NoteBook.HasUnlockedFrequencyNoteAtDestination(ChunkPointType.Landmark_CaravanIsland))
		{
			Item_Base itemByIndex = ItemManager.GetItemByIndex(373);
			// The check lets a blueprint that is already researched, or can't be researched, be
			// skipped.
			if (inventory_ResearchTable.CanResearchBlueprint(itemByIndex))
			{
				inventory_ResearchTable.ResearchBlueprint(itemByIndex);
			}
		}
	}
}
