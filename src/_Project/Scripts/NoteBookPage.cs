/*
 * One notebook page that shows its title and 1-based page number. It lazily collects its
 * NoteBookNote children, inactive ones included, to report whether any are unlocked or to look one
 * up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoteBookPage : MonoBehaviour
{
    [SerializeField]
    private string pageTitleString = string.Empty;
    public uint pageIndex;

    [SerializeField]
    private TextMeshProUGUI pageTitle;
    [SerializeField]
    private TextMeshProUGUI pageNumber;
    private NoteBookNote[] notes;

    // Start is called before the first frame update
    void Start()
    {
        FixPageTitle();
        FixPageNumber();
    }

    public void FindNotes()
    {
        notes = GetComponentsInChildren<NoteBookNote>(true);
    }

    public void SetPageActive(bool value)
    {
        if (notes == null)
        {
            FindNotes();
        }

        gameObject.SetActiveSafe(value);

        // The title is shown only when at least one note on the page is unlocked.
        if(value) pageTitle.gameObject.SetActiveSafe(HasNotesUnlockedOnPage());
    }

    public bool HasNotesUnlockedOnPage()
    {
        if (notes == null)
        {
            FindNotes();
        }

        for (int i = 0; i < notes.Length; i++)
        {
            if (notes[i].isUnlocked) return true;
        }

        return false;
    }

    public NoteBookNote[] GetNotes()
    {
        // Unlike the other lazy checks, this also refetches when the cached array is empty.
        if (notes == null || notes.Length == 0)
        {
            FindNotes();
        }

        return notes;
    }

    public NoteBookNote GetNoteFromNoteIndex(int noteIndex)
    {
        // Matches on each note's noteIndex field, and needs notes to have been filled already.
        foreach (NoteBookNote note in notes)
        {
            if (note.noteIndex == noteIndex)
            {
                return note;
            }
        }

        return null;
    }

    public void SetNoteLockState(int p_noteIndex, bool value)
    {
        // Here p_noteIndex is a position in the notes array, not a noteIndex value.
        if (notes[p_noteIndex] == null)
        {
            Debug.Log("note " + p_noteIndex + " at page " + pageIndex + "doesnt exist");
            return;
        }

        notes[p_noteIndex].isUnlocked = value;
    }

    private void FixPageTitle()
    {
        if (pageTitle != null)
        {
            pageTitle.text = pageTitleString;
        }
    }

    private void FixPageNumber()
    {
        if (pageNumber != null)
        {
            // Page index 0 is shown as 1.
            pageNumber.text = (pageIndex + 1).ToString();
        }
    }

    private void FixName()
    {
        // Even indexes are left pages and odd ones right pages: index 3 titled Map gives
        // NoteBookPageR_Map_PageIndex 3.
        gameObject.name = "NoteBookPage" + (((pageIndex % 2) == 0) ? "L" : "R") + "_" + (pageTitleString) + "_PageIndex " + pageIndex;

        FixPageTitle();
        FixPageNumber();
    }
}
