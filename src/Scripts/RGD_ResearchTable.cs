/*
 * Saves the single slot of a research table block and restores it onto the block's ResearchTable
 * component after the base block restore. A table that was null at save time, or a save without a
 * Slot entry, leaves rgdSlot null, and the slot restore is then skipped.
 */
using System;
using System.Runtime.Serialization;

#region RGD_ResearchTable
[Serializable]
public class RGD_ResearchTable : RGD_Block
{

    public RGD_Slot rgdSlot;

    public RGD_ResearchTable(RGDType type, Block block, ResearchTable table) : base(type, block)
    {
        if (table != null)
        {
            this.rgdSlot = new RGD_Slot(table.Slot);
        }
    }

    public void RestoreResearchTable(ResearchTable table)
    {
        // Without a saved slot, the table's slot is left as it is.
        if (this.rgdSlot != null)
        {
            this.rgdSlot.RestoreSlot(table.Slot);
        }
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        // The block is expected to carry a ResearchTable, since its Slot is read whenever a slot
        // was saved.
        RestoreResearchTable(block.GetComponent<ResearchTable>());
    }

    #region ISerializable
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Slot", this.rgdSlot);
    }

    public RGD_ResearchTable(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == ("Slot"))
                {
                    this.rgdSlot = (RGD_Slot)current.Value;
                }
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        // A save without a Slot entry keeps null here.
        this.rgdSlot = null;
    }
    #endregion
}
#endregion
