/*
 * Snapshots the notebook's unlocked indexes and the local player's open page index, writes them
 * under the keys Pages and LatestIndex, and restores both later. Deserialization matches entries
 * by name, and RestoreNoteBook appends the indexes to the static unlocked list before reopening
 * the saved page.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_NoteBook : SerializableBehaviour
{
    public int[] unlockedIndexes = null;
    public uint latestIndex = 0;

    public RGD_NoteBook(NoteBook noteBook) : base()
    {
        unlockedIndexes = NoteBook.unlockedNoteBookIndexes.ToArray();

        var localPlayer = ComponentManager<Network_Player>.Value;
        NoteBookUI noteBookUI = localPlayer.NoteBookUI;
        // Without a notebook UI the latest index stays 0.
        if (noteBookUI != null) latestIndex = noteBookUI.GetCurrentPageIndex();
    }

    //Serialize
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Pages", unlockedIndexes);
        info.AddValue("LatestIndex", latestIndex);
    }

    //Deserialize
    public RGD_NoteBook(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "Pages":
                    unlockedIndexes = Helper.ObjToValue<int[]>(entry.Value);
                    break;
                case "LatestIndex":
                    latestIndex = Helper.ObjToValue<uint>(entry.Value);
                    break;
            }
        }
    }

    public void RestoreNoteBook(NoteBook noteBook)
    {
        if (unlockedIndexes != null)
        {
            // Indexes are appended, not replacing what the static list already holds.
            NoteBook.unlockedNoteBookIndexes.AddRange(unlockedIndexes);
        }
        Network_Player ownerPlayer = ComponentManager<Network_Player>.Value;
        // The unlocked indexes are already restored at this point; only the page selection is
        // skipped.
        if (ownerPlayer == null) { Debug.Log("Local player is null RGD_NoteBook.RestoreNoteBook()"); return; }
        NoteBookUI noteBookUI = ownerPlayer.NoteBookUI;
        if (noteBookUI != null) noteBookUI.SetPageIndex(latestIndex);
        else Debug.Log("Notebook UI null");        
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        // A null unlockedIndexes, as set here, is skipped by RestoreNoteBook.
        unlockedIndexes = null;
        latestIndex = 0;
    }

}
