/*
 * Saves which research items have been learned and which have been researched, each as a list of
 * item unique indexes, and replays them into an Inventory_ResearchTable on load. Restore first
 * researches every saved item that ItemManager can still find, then instantly learns the matching
 * menu items, and finally sorts the menu. A list missing from the save is null, and its step is
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_ResearchTableWorld
[Serializable]
public class RGD_ResearchTableWorld : SerializableBehaviour
{
    public List<int> learnedItems = new List<int>();
    public List<int> researchedItems = new List<int>();

    public RGD_ResearchTableWorld(Inventory_ResearchTable inventoryRef)
    {
        // This static flag is set on Inventory_ResearchTable every time a save record is built.
        Inventory_ResearchTable.hasBeenSaved = true;
        List<ResearchMenuItem> menuItems = inventoryRef.GetMenuItems();
        for (int i = 0; i < menuItems.Count; i++)
        {
            // Only menu items marked Learned are recorded, by the unique index of their item.
            if (menuItems[i].Learned)
            {
                this.learnedItems.Add(menuItems[i].GetItem().UniqueIndex);
            }
        }

        // The local list has the same name as the field, so the indexes go into
        // this.researchedItems.
        List<Item_Base> researchedItems = inventoryRef.GetResearchedItems();
        for (int i = 0; i < researchedItems.Count; i++)
        {
            this.researchedItems.Add(researchedItems[i].UniqueIndex);
        }
    }

    public void RestoreResearchTableWorld(Inventory_ResearchTable inventoryRef)
    {
        if (this.researchedItems != null)
        {
            for (int i = 0; i < this.researchedItems.Count; i++)
            {
                Item_Base item = ItemManager.GetItemByIndex(this.researchedItems[i]);
                // Indexes that no longer match an item are skipped instead of failing the restore.
                if (item != null)
                {
                    inventoryRef.Research(item, false);
                }
            }
        }
        if (this.learnedItems != null)
        {
            List<ResearchMenuItem> menuItems = inventoryRef.GetMenuItems();
            for (int i = 0; i < menuItems.Count; i++)
            {
                // Contains scans the list, so the cost grows with menu items times learned items;
                // duplicate indexes have no further effect.
                if (this.learnedItems.Contains(menuItems[i].GetItem().UniqueIndex))
                {
                    menuItems[i].LearnInstantly();
                }
            }
        }
        // Sorting runs even when both lists were null.
        inventoryRef.SortMenuItems();
    }

    #region ISerializable

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("LearnedItems", this.learnedItems);
        info.AddValue("ResearchedItems", this.researchedItems);
    }

    public RGD_ResearchTableWorld(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "LearnedItems")
                {
                    this.learnedItems = (List<int>)current.Value;
                }
                else if (name == "ResearchedItems")
                {
                    this.researchedItems = (List<int>)current.Value;
                }
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        // A save missing either entry leaves that list null, which the restore checks for.
        this.learnedItems = null;
        this.researchedItems = null;
    }
    #endregion
}
#endregion
