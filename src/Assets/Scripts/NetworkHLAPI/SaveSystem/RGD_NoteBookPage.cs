/*
 * Saves a page as an array of RGD_NoteBookNote snapshots, one per note returned by GetNotes,
 * stored under the key Notes. Restoring walks the saved snapshots and hands each to the page note
 * that GetNoteFromNoteIndex returns for its saved index, so notes are matched by index rather than
 * position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_NoteBookPage : SerializableBehaviour
{
    /// <summary>
    /// Private but still saved, since GetObjectData writes it explicitly.
    /// </summary>
    RGD_NoteBookNote[] rgd_notes;

    public RGD_NoteBookPage(NoteBookPage noteBookPage) : base()
    {
        List<RGD_NoteBookNote> noteList = new List<RGD_NoteBookNote>();
        foreach (NoteBookNote note in noteBookPage.GetNotes())
        {
            RGD_NoteBookNote newNote = new RGD_NoteBookNote(note);
            noteList.Add(newNote);
        }
        rgd_notes = noteList.ToArray();
    }

    //Serialize
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Notes", rgd_notes);
    }

    //Deserialize
    public RGD_NoteBookPage(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "Notes":
                    rgd_notes = Helper.ObjToValue<RGD_NoteBookNote[]>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        rgd_notes = null;
    }
    
    public void RestoreNoteBookPage(NoteBookPage noteBookPage)
    {
        for(int i = 0; i < rgd_notes.Length;i++)
        {
            // Example: a snapshot with noteIndex 3 and isUnlocked true unlocks whichever note the
            // page returns for index 3.
            rgd_notes[i].RestoreNoteBookNote(noteBookPage.GetNoteFromNoteIndex(rgd_notes[i].noteIndex));
        }
    }
}
