/*
 * A single note in the notebook UI that holds its index, unlock flag and landmark, and can show or
 * hide itself and rename its object.
 */
using UnityEngine;

public class NoteBookNote : MonoBehaviour
{
    public int noteIndex;
    public bool isUnlocked;
    public ChunkPointType landmarkType;

    public void ToggleNoteGameObject(bool value)
    {
        gameObject.SetActiveSafe(value);
    }
    public void FixName()
    {
        // Update Note Name
        string[] tempArray = transform.name.Split('_');
        string suffix = string.Empty;

        // Only the last underscore-separated part of the old name is kept. "Note_Old_3" with
        // noteIndex 5 becomes NoteBookNote_Index5, the landmark name and 3, joined by underscores.
        // A name with no underscore gives an empty suffix.
        if (tempArray.Length >= 2)
        {
            suffix = tempArray[tempArray.Length - 1];
        }

        transform.name = "NoteBookNote_Index" + noteIndex + "_" + landmarkType.ToString() + "_" + suffix;
    }
}
