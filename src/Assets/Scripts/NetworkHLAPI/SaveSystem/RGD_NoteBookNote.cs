/*
 * Saves one note's index and unlocked flag under NoteIndex and IsUnlocked and reads them back by
 * entry name. RGD_NoteBookPage uses the index to find the matching note, and restoring copies only
 * the unlocked flag onto it.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_NoteBookNote : SerializableBehaviour
{
    public int noteIndex;
    public bool isUnlocked;

    public RGD_NoteBookNote(NoteBookNote noteBook) : base()
    {
        noteIndex = noteBook.noteIndex;
        isUnlocked = noteBook.isUnlocked;
    }

    //Serialize
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("NoteIndex", noteIndex);
        info.AddValue("IsUnlocked", isUnlocked);
    }

    //Deserialize
    public RGD_NoteBookNote(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        // Entries are matched by name, so their order in the stream doesn't matter and unknown
        // names are ignored.
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "NoteIndex":
                    noteIndex = Helper.ObjToValue<int>(entry.Value);
                    break;
                case "IsUnlocked":
                    isUnlocked = Helper.ObjToValue<bool>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        noteIndex = 0;
        isUnlocked = false;
    }
    
    public void RestoreNoteBookNote(NoteBookNote noteBookNote)
    {
        // noteIndex is not written back; the caller already chose the note by it.
        noteBookNote.isUnlocked = isUnlocked;
    }
}
