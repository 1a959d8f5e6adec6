using System;
using System.Linq;
using FMODUnity;
using Steamworks;
using UnityEngine;

public class NoteBookUI : MonoBehaviour
{
    public Transform enhancePoint;
    [HideInInspector] public bool isDisplayed;

    [SerializeField] private GameObject bookObject;
    [SerializeField][EventRef] private string eventRef_flipPage;

    public event Action<bool> OnBookActiveChanged;

    private Network_Player playerNetwork;
    private Dravelin_Network network;
    private NoteBookPage[] pages;
    private NoteBookNote[] notes;
    private uint currentPageIndex;

    private uint LastPageIndex => pages.Length == 0 ? 0 : pages.Max(page => page.pageIndex);

    private void Awake()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
        pages = GetComponentsInChildren<NoteBookPage>(true);
        notes = GetComponentsInChildren<NoteBookNote>(true);

        NoteBook.OnIndexUnlock += OnNoteUnlocked;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;

        RefreshNotes();
        SetPageIndex(currentPageIndex);
        bookObject.SetActive(isDisplayed);
    }

    private void OnDestroy()
    {
        NoteBook.OnIndexUnlock -= OnNoteUnlocked;
    }

    private void Update()
    {
        if (!playerNetwork.IsLocalPlayer)
        {
            return;
        }

        if (isDisplayed)
        {
            if (MyInput.GetButtonDown("NoteBook") || MyInput.GetButtonDown("Cancel"))
            {
                SetBookActive(false, false);
            }
        }
        else if (MyInput.GetButtonDown("NoteBook") && CanvasHelper.ActiveMenu == MenuType.None && !ChatTextFieldController.IsChatWindowSelected && !PlayerItemManager.IsBusy)
        {
            SetBookActive(true, false);
        }
    }

    public void SetBookActive(bool active, bool force)
    {
        if (isDisplayed == active && !force)
        {
            return;
        }

        isDisplayed = active;
        bookObject.SetActive(active);

        if (active)
        {
            RefreshNotes();
            SetPageIndex(currentPageIndex);
        }

        OnBookActiveChanged?.Invoke(active);

        if (playerNetwork.IsLocalPlayer)
        {
            if (!active && NoteBookNote_Enhancer.currentEnhancedNote != null)
            {
                NoteBookNote_Enhancer.currentEnhancedNote.ResetToNormal();
            }

            Helper.SetCursorVisibleAndLockState(active, active ? CursorLockMode.None : CursorLockMode.Locked);
            SendToOthers(new Message_NoteBook_SetBookVisibleState(Messages.NoteBook_SetBookVisibleState, network.NetworkIDManager, ComponentManager<NoteBook>.Value.ObjectIndex, active, playerNetwork.steamID.m_SteamID));
        }
    }

    //Button OnClick
    public void Button_NextPage()
    {
        if (currentPageIndex + 2 <= LastPageIndex)
        {
            FlipPage(currentPageIndex + 2);
        }
    }

    //Button OnClick
    public void Button_PreviousPage()
    {
        if (currentPageIndex >= 2)
        {
            FlipPage(currentPageIndex - 2);
        }
    }

    private void FlipPage(uint pageIndex)
    {
        FlipToPageLocally(pageIndex);
        SendToOthers(new Message_NoteBook_ChangePage(Messages.NoteBook_FlipPage, network.NetworkIDManager, ComponentManager<NoteBook>.Value.ObjectIndex, (int)currentPageIndex, playerNetwork.steamID.m_SteamID));
    }

    public void FlipToPageLocally(uint pageIndex)
    {
        SetPageIndex(pageIndex);
        RuntimeManager.PlayOneShot(eventRef_flipPage, transform.position);
    }

    public void SetPageIndex(uint pageIndex)
    {
        currentPageIndex = Math.Min(pageIndex, LastPageIndex) / 2 * 2;

        foreach (NoteBookPage page in pages)
        {
            page.SetPageActive(page.pageIndex / 2 == currentPageIndex / 2);
        }
    }

    public uint GetCurrentPageIndex()
    {
        return currentPageIndex;
    }

    public NoteBookNote[] GetAllNotes()
    {
        return notes;
    }

    public bool IsAllNotesUnlockedOfType(ChunkPointType type)
    {
        return notes.Where(note => note.landmarkType == type).All(note => NoteBook.unlockedNoteBookIndexes.Contains(note.noteIndex));
    }

    private void RefreshNotes()
    {
        foreach (NoteBookNote note in notes)
        {
            note.isUnlocked = NoteBook.unlockedNoteBookIndexes.Contains(note.noteIndex);
            note.ToggleNoteGameObject(note.isUnlocked);
        }
    }

    private void OnNoteUnlocked(uint noteIndex)
    {
        RefreshNotes();

        NoteBookNote note = notes.FirstOrDefault(n => n.noteIndex == noteIndex);
        if (note != null && note.isUnlocked && playerNetwork.IsLocalPlayer)
        {
            AchievementHandler.EvalueateNoteBookAchievement(note.landmarkType, this);
        }
    }

    private void SendToOthers(Message message)
    {
        if (Dravelin_Network.IsHost)
        {
            network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }
}
