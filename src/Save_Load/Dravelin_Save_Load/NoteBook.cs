/*
 * Holds the shared list of unlocked note indexes and keeps it in step between host and clients.
 * Every unlock request goes through UnlockSpecificNoteNetworked: the host broadcasts a
 * SetNoteState message and applies it locally, while a client only sends it to the host.
 * Deserialize handles incoming messages. It applies note state, restores a whole notebook
 * snapshot, or passes page flips and visibility changes to the named player's NoteBookUI. The
 * index list and the OnIndexUnlock callback are static, so they outlive any one instance until
 * OnDestroy clears them.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoteBook : MonoBehaviour_ID_Network
{
    /// <summary>
    /// Shared by every NoteBook and kept in unlock order. UnlockSpecificNoteWithUniqueNoteIndex
    /// never adds the same index twice.
    /// </summary>
    public static List<int> unlockedNoteBookIndexes = new List<int>();

    private Vector2Int latestNoteIndex = new Vector2Int(0, 0);

    Dravelin_Network network;

    private NotificationManager notificationManager;

    public int temporaryNoteIndex;

    /// <summary>Used for a temporary UI button to unlock a note at a specific index</summary>
    public void UnlockTempIndex()
    {
        UnlockSpecificNoteNetworked(temporaryNoteIndex);
    }

    void Awake()
    {
        // Registers this as the instance other code finds through ComponentManager, including
        // Message_NoteBook_Create.RestoreNoteBook and NoteBookNotePickup.
        ComponentManager<NoteBook>.Value = this;
    }

    void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        notificationManager = ComponentManager<NotificationManager>.Value;

        // Only the host allocates an ObjectIndex here. A client gets its value when a
        // NoteBook_Create message reaches Deserialize. Both sides register with NetworkIDManager.
        if (Dravelin_Network.IsHost)
            ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();

        NetworkIDManager.AddNetworkID(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the static state keeps unlocks and subscribers from carrying over into the next
        // session.
        unlockedNoteBookIndexes?.Clear();

        OnIndexUnlock = null;
        
        NetworkIDManager.RemoveNetworkID(this);
    }

    /// <summary>
    /// Unlocks all notes in the notebook
    /// </summary>
    public void UnlockAllNotes()
    {
        if(network.GetLocalPlayer().NoteBookUI != null)
        {
            foreach (NoteBookNote note in network.GetLocalPlayer().NoteBookUI.GetAllNotes())
            {
                // Skips notes the local UI already shows as unlocked, so each remaining note sends
                // one message.
                if (!note.isUnlocked)
                {
                    UnlockSpecificNoteNetworked(note.noteIndex);
                }
            }
        }
    }


    /// <summary>
    /// Sets the unlock state of a specific note in the notebook - and its counterpart on other players
    /// </summary>
    public void UnlockSpecificNoteNetworked(int noteIndex)
    {
        // The message's behaviour indexes come from network.NetworkIDManager, while
        // NetworkID_ObjectIndex carries this notebook's ObjectIndex.
        Message_NoteBook_SetNoteState message = new Message_NoteBook_SetNoteState(Messages.NoteBook_SetNoteUnlockState, network.NetworkIDManager, ObjectIndex, noteIndex, true);

        if (Dravelin_Network.IsHost)
        {
            if (network.NetworkIDManager != null)
                network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);

            // After broadcasting, the host applies the unlock locally and shows a notification.
            UnlockSpecificNoteWithUniqueNoteIndex(noteIndex,true, true);
        }
        else
        {
            // A client does not change its own list here; it only sends the request to the host.
            if (network.NetworkIDManager != null)
                network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    /// <summary>
    /// Raised with the note index on every state change that goes through, whether locking or
    /// unlocking.
    /// </summary>
    public static Action<uint> OnIndexUnlock;

    /// <summary>
    /// Sets the unlock state of a specific note in the notebook (does not affect the book on other players)
    /// </summary>
    public bool UnlockSpecificNoteWithUniqueNoteIndex(int p_noteIndex, bool toUnlock, bool showNotification)
    {
        // Unlocking an index already in the list returns false and skips the callback and
        // notification. For example, unlocking 17 twice returns true, then false.
        bool result = false;

        if(toUnlock)
        {
            if (unlockedNoteBookIndexes.Contains(p_noteIndex))
            {
                return false;
            }
            else
            {
                unlockedNoteBookIndexes.Add(p_noteIndex);
                result = true;
            }
        }
        else
        {
            // Locking an index that is not in the list still returns true and still raises the
            // callback and the notification.
            unlockedNoteBookIndexes.Remove(p_noteIndex);
            result = true;
        }

        OnIndexUnlock?.Invoke((uint)p_noteIndex);

        if (showNotification) notificationManager.ShowNotification("NoteBookNote");

        return result;
    }

    public static bool HasUnlockedFrequencyNoteAtDestination(ChunkPointType destination)
    {
        // Each listed landmark maps to one fixed note index; any other destination returns false.
        switch (destination)
        {
            case ChunkPointType.Landmark_RadioTower:
                return unlockedNoteBookIndexes.Contains(2);
            case ChunkPointType.Landmark_Vasagatan:
                return unlockedNoteBookIndexes.Contains(17);
            case ChunkPointType.Landmark_Balboa:
                return unlockedNoteBookIndexes.Contains(901);
            case ChunkPointType.Landmark_CaravanIsland:
                return unlockedNoteBookIndexes.Contains(43);
            case ChunkPointType.Landmark_Tangaroa:
                return unlockedNoteBookIndexes.Contains(53);
            default:
                return false;
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Messages messageType = msg.Type;

        switch (messageType)
        {
            case Messages.NoteBook_Create:
                Message_NoteBook_Create mnbc = msg as Message_NoteBook_Create;
                // Adopts the host's object index for this notebook, then restores the snapshot
                // into the registered NoteBook; this case returns false.
                ObjectIndex = mnbc.NetworkID_ObjectIndex;
                mnbc.RestoreNoteBook();
                return false;

            case Messages.NoteBook_SetNoteUnlockState:
                Message_NoteBook_SetNoteState mnbsns = msg as Message_NoteBook_SetNoteState;
                // The apply result becomes Deserialize's own return value.
                return UnlockSpecificNoteWithUniqueNoteIndex(mnbsns.noteIndex, mnbsns.isUnlocked, true);

            case Messages.NoteBook_FlipPage:
                Message_NoteBook_ChangePage mnbfp = msg as Message_NoteBook_ChangePage;
                // The flip goes to the UI of the player named by the message's Steam ID, through
                // FlipToPageLocally.
                NoteBookUI nb = network.GetPlayerFromID(mnbfp.SteamID).NoteBookUI;
                if (nb != null)
                    nb.FlipToPageLocally((uint)mnbfp.pageIndex);
                return true;

            case Messages.NoteBook_SetBookVisibleState:
                Message_NoteBook_SetBookVisibleState mnbsbvs = msg as Message_NoteBook_SetBookVisibleState;
                // Visibility is applied to the UI of the player named by the message's Steam ID.
                NoteBookUI nb2 = network.GetPlayerFromID(mnbsbvs.SteamID).NoteBookUI;
                if (nb2 != null)
                    nb2.SetBookActive(mnbsbvs.setEnabled, false);
                return true;
                
        }

        // Message types not handled here go to the base class.
        return base.Deserialize(msg, remoteID);
    }
}

[Serializable]
public class Message_NoteBook_Create : Message_NetworkBehaviour_ID
{
    public Message_NoteBook_Create(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, NoteBook p_noteBook) : base(type, behaviour, networkID_ObjectIndex)
    {
        // The notebook is snapshotted when the message is built, so unlocks made afterwards are
        // not included.
        rgd_noteBook = new RGD_NoteBook(p_noteBook);
    }

    private RGD_NoteBook rgd_noteBook;

    public void RestoreNoteBook()
    {
        NoteBook noteBook = ComponentManager<NoteBook>.Value;
        // Restores into whichever NoteBook is registered in ComponentManager, not into a
        // particular target object.
        rgd_noteBook.RestoreNoteBook(noteBook);
    }
}


[Serializable]
public class Message_NoteBook_SetNoteState : Message_NetworkBehaviour_ID
{
    public Message_NoteBook_SetNoteState(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, int p_noteIndex, bool p_isUnlocked) : base(type, behaviour, networkID_ObjectIndex)
    {
        noteIndex = p_noteIndex;
        isUnlocked = p_isUnlocked;
    }

    public int noteIndex;
    public bool isUnlocked;
}


[Serializable]
public class Message_NoteBook_ChangePage : Message_NetworkBehaviour_ID_SteamID
{
    public Message_NoteBook_ChangePage(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, int p_pageIndex, ulong p_steamID) : base(type, behaviour, networkID_ObjectIndex, p_steamID)
    {
        pageIndex = p_pageIndex;
    }

    /// <summary>
    /// Stored as an int; Deserialize casts it to uint for FlipToPageLocally.
    /// </summary>
    public int pageIndex;
}

[Serializable]
public class Message_NoteBook_SetBookVisibleState : Message_NetworkBehaviour_ID_SteamID
{
    public Message_NoteBook_SetBookVisibleState(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, bool p_setEnabled, ulong p_steamID) : base(type, behaviour, networkID_ObjectIndex, p_steamID)
    {
        setEnabled = p_setEnabled;
    }

    public bool setEnabled;
}
