/*
 * Placeable storage block that owns its own Inventory instance, opens and closes with animation
 * and sound, and shows a fill mesh chosen by how full the inventory is. OnFinishedPlacement must
 * run first: it caches the canvas and network, creates the inventory and registers the block in
 * StorageManager.allStorages, and the other methods rely on these. Raycast interaction shows an
 * "Open" prompt; pressing Interact opens the storage locally and broadcasts the open on the host,
 * while a client only sends the request to the host. Open and Close take the acting player and
 * touch the UI and PlayerItemManager.IsBusy only when that player is local.
 */
using UnityEngine;

public class Storage_Small : Block, IRaycastable
{
    public Inventory inventoryPrefab;

    public Animator anim;

    [SerializeField]
    private MeshFilter storageFillFilter;

    /// <summary>
    /// Fill stages ordered from emptiest to fullest; UpdateStorageFillRenderers picks one by
    /// normalized inventory fullness.
    /// </summary>
    [SerializeField]
    private Mesh[] storageFillMeshes;

    [SerializeField]
    private AnimatorMessageForwarder animatorMessageForwarder;

    [SerializeField]
    [FMODUnity.EventRef]
    private string eventRef_open = string.Empty;

    [SerializeField]
    [FMODUnity.EventRef]
    private string eventRef_close = string.Empty;

    [SerializeField]
    [FMODUnity.EventRef]
    private string eventRef_close_squeal = string.Empty;

    /// <summary>
    /// When true, the close sound waits for the animator's "Close" message instead of playing as
    /// soon as Close is called.
    /// </summary>
    [SerializeField]
    private bool playCloseSoundEndOfAnimation;

    private Inventory inventoryReference;
    private CanvasHelper canvas;

    public bool IsOpen { get { return isOpen; } private set { isOpen = value; } }
    public bool CanCloseWithUseButton { get { return canCloseWithUsebutton; } private set { canCloseWithUsebutton = value; } }
    private bool isOpen;
    private bool canCloseWithUsebutton;

    private StorageManager storageManager;
    private Dravelin_Network network;
    /// <summary>
    /// Player who currently has this storage open; OnDestroy uses it to close the storage through
    /// that player's StorageManager.
    /// </summary>
    private Network_Player currentPlayer;

    public override void OnFinishedPlacement()
    {
        base.OnFinishedPlacement();

        // Registered here and removed in OnDestroy, so the global list holds only blocks that have
        // finished placement.
        StorageManager.allStorages.Add(this);

        canvas = ComponentManager<CanvasHelper>.Value;
        network = ComponentManager<Dravelin_Network>.Value;

        // Each block gets its own copy of the prefab under the shared Inventory parent, with the
        // prefab's local scale and position copied onto it.
        inventoryReference = Instantiate(inventoryPrefab, Inventory.Parent);
        inventoryReference.transform.localScale = inventoryPrefab.transform.localScale;
        inventoryReference.transform.localPosition = inventoryPrefab.transform.localPosition;

        // The forwarder is optional; without it the "Close" animation event never reaches
        // OnAnimatorMessage.
        if (animatorMessageForwarder != null)
        {
            animatorMessageForwarder.OnAnimatorMessage += OnAnimatorMessage;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Closing through the player's StorageManager first lets that player's open-storage state
        // be released before the inventory object is destroyed below.
        if (currentPlayer != null)
        {
            currentPlayer.StorageManager.CloseStorage(this);
        }
        if (StorageManager.allStorages.Contains(this))
        {
            StorageManager.allStorages.Remove(this);
        }
        if (inventoryReference != null)
        {
            Object.Destroy(inventoryReference.gameObject);
        }
        if (canvas != null)
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }

    private void OnAnimatorMessage(string message)
    {
        switch (message)
        {
            // When this arrives after Close, isOpen is already false, so the fill mesh is hidden;
            // the delayed close sound also plays here if that option is set.
            case "Close":
                UpdateStorageFillRenderers();
                if (playCloseSoundEndOfAnimation && inventoryReference != null)
                {
                    FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_close, this.transform.position);
                }
                return;
        }
    }

    public Inventory GetInventoryReference()
    {
        return inventoryReference;
    }

    public void Open(Network_Player player)
    {
        // Close cancels nothing pending here, so CanCloseWithUseButton only becomes true through
        // the Invoke below.
        IsOpen = true;
        currentPlayer = player;

        FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_open, this.transform.position);

        if (anim != null)
        {
            anim.SetBool("IsOpen", IsOpen);
        }

        if (player != null && player.IsLocalPlayer)
        {
            inventoryReference.Show();
            canvas.OpenMenuCloseOther(MenuType.Inventory, false);
            PlayerItemManager.IsBusy = true;

            // CanCloseWithUseButton stays false for 0.15 seconds after opening. CancelInvoke drops
            // a timer left by an earlier open so the delay restarts from this call.
            canCloseWithUsebutton = false;
            CancelInvoke("AllowCloseWithUseButton");
            Invoke("AllowCloseWithUseButton", 0.15f);
        }

        // isOpen is already true, so this shows the fill mesh for the current inventory contents.
        UpdateStorageFillRenderers();
    }

    public void Close(Network_Player player)
    {
        isOpen = false;

        canCloseWithUsebutton = false;

        // The squeal always plays on close; the regular close sound plays here only when it isn't
        // deferred to the end of the animation.
        FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_close_squeal, this.transform.position);

        if (playCloseSoundEndOfAnimation == false)
        {
            FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_close, this.transform.position);
        }
        if (anim != null)
        {
            anim.SetBool("IsOpen", isOpen);
        }

        if (player != null && player.IsLocalPlayer)
        {
            inventoryReference.Hide();
            canvas.CloseMenu(MenuType.Inventory);
            PlayerItemManager.IsBusy = false;
        }

        currentPlayer = null;
    }

    /// <summary>
    /// Picks the fill mesh for the inventory's normalized fullness and hides the renderer when the
    /// block is closed, empty, or has no meshes. With 5 meshes the step is 1 / 4 = 0.25; fullness
    /// 0.6 gives floor(0.6 / 0.25) = 2, the third mesh, and fullness 1.0 gives index 4, the last
    /// mesh.
    /// </summary>
    private void UpdateStorageFillRenderers()
    {
        if (storageFillFilter == null) //If failed to initialize renderers;
        {
            return;
        }
        if (inventoryReference == null || !storageFillMeshes.ContainsItems())
        {
            //inventory not initialized or fill renderers empty;
            storageFillFilter.gameObject.SetActiveSafe(false);
            return;
        }

        if (!isOpen) //Turn off if hidden;
        {
            storageFillFilter.gameObject.SetActiveSafe(false);
            return;
        }

        float current = inventoryReference.GetNormalizedFullAmount();

        float step = 1f / (storageFillMeshes.Length - 1);

        int indexAmount = Mathf.FloorToInt(current / step);

        // Checked after the index is computed, so an empty inventory hides the mesh rather than
        // showing stage 0.
        if (current <= 0)
        {
            storageFillFilter.gameObject.SetActiveSafe(false);
            return;
        }

        // Guards the array access; fullness above 1 would produce an index past the last mesh, and
        // the renderer is then left as it was.
        if (indexAmount < storageFillMeshes.Length)
        {
            Mesh mesh = storageFillMeshes[indexAmount];

            storageFillFilter.sharedMesh = mesh;

            storageFillFilter.gameObject.SetActiveSafe(true);
        }
    }

    private void AllowCloseWithUseButton()
    {
        canCloseWithUsebutton = true;
    }

    public void OnIsRayed()
    {
        if (CanvasHelper.ActiveMenu != MenuType.None)
        {
            canvas.displayTextManager.HideDisplayTexts();
            return;
        }

        // The first frame the block is rayed, it only caches the local player's StorageManager and
        // returns, so the prompt appears from the next frame on.
        if(this.storageManager == null)
        {
            var myPlayer = ComponentManager<Network_Player>.Value;
            if(myPlayer != null)
            {
                storageManager = myPlayer.StorageManager;
            }

            return;
        }

        // The reach check allows half a unit more than the normal player use distance.
        if (!IsOpen && PlayerItemManager.IsBusy == false && canvas.CanOpenMenu && Helper.LocalPlayerIsWithinDistance(this.transform.position, Player.UseDistance + 0.5f))
        {
            canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Open"), MyInput.Keybinds["Interact"].MainKey, 0);

            if (MyInput.GetButtonDown("Interact"))
            {
                canvas.displayTextManager.HideDisplayTexts();

                // The host tells the other peers to open and then opens locally; a client only
                // sends the request to the host and does not open the storage itself.
                if (Dravelin_Network.IsHost)
                {
                    network.RPC(new Message_Storage(Messages.StorageManager_Open, storageManager, this), Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    
                    storageManager.OpenStorage(this);
                }
                else
                {
                    network.SendP2P(network.HostID, new Message_Storage(Messages.StorageManager_Open, storageManager, this), Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
        else
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }

    public void OnRayEnter()
    {
        
    }

    public void OnRayExit()
    {
        if (canvas != null && canvas.displayTextManager != null)
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }

    public override RGD Serialize_Save()
    {
        // Returns null when the block is not valid for saving; otherwise the save holds the
        // inventory contents and whether the block was open.
        if (IsValidSerialization() == false)
        {
            return null;
        }

        return new RGD_Storage(RGDType.Block_Storage, this, ObjectIndex, inventoryReference, IsOpen);
    }
}
