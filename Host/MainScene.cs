using UltimateWater;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildMainScene()
    {
        CreateNetwork();
        CreateSettings();
        Water water = new GameObject("Water").AddComponent<Water>();
        water.gameObject.layer = LayerMask.NameToLayer("Water");
        BoxCollider surface = water.gameObject.AddComponent<BoxCollider>();
        surface.isTrigger = true;
        surface.size = new Vector3(100000f, 0.01f, 100000f);
        Raft raft = MainRaft();
        GameManagerPart(raft, water);
        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        CanvasHelper helper = canvas.gameObject.AddComponent<CanvasHelper>();
        helper.displayTextManager = DisplayTexts(canvas.transform);
        GameObject pauseMenu = PauseMenuPart(canvas.transform);
        helper.Set("menus", Menus((MenuType.PauseMenu, pauseMenu)));
        helper.Set("aimImage", Add<Image>(canvas.transform, "Aim")).Set("aimSprites", System.Array.ConvertAll(System.Enum.GetNames(typeof(AimSprite)), name => new Sprite { name = name }));
        InventoryPart(canvas.transform);
        MainScenePlayer(canvas, helper);
        MainSceneRaft(raft, canvas, helper);
        MainSceneCreatures(raft);
        MainSceneWorld(raft, water);
        MainSceneUI(canvas, helper);
    }

    // Each part of the game adds its objects in a file of its own (Host/<Part>.cs).
    static partial void MainScenePlayer(Canvas canvas, CanvasHelper helper);

    static partial void MainSceneRaft(Raft raft, Canvas canvas, CanvasHelper helper);

    static partial void MainSceneCreatures(Raft raft);

    static partial void MainSceneWorld(Raft raft, Water water);

    static partial void MainSceneUI(Canvas canvas, CanvasHelper helper);

    private static void GameManagerPart(Raft raft, Water water)
    {
        GameObject go = new GameObject("GameManager");
        GameManager gameManager = go.AddComponent<GameManager>();
        gameManager.lockedPivot = raft.transform.Find("LockedPivot");
        gameManager.raftFollowParent = raft.transform;
        gameManager.buoyancyPivot = raft.transform;
        gameManager.buoyancy = raft.GetComponent<Buoyancy>();
        gameManager.water = water;
        go.AddComponent<SaveAndLoad>();
        go.AddComponent<SceneLoader>();
        go.AddComponent<NetworkIDManager>();
        Network_Host host = go.AddComponent<Network_Host>();
        host.worldShiftManager = go.AddComponent<WorldShiftManager>();
    }

    private static Raft MainRaft()
    {
        GameObject go = new GameObject("Raft");
        Buoyancy buoyancy = go.AddComponent<Buoyancy>();
        Raft raft = go.AddComponent<Raft>();
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 1f;
        raft.Set("body", body);
        raft.Set("buoyancy", buoyancy);
        raft.Set("eventEmitter_idle", Add<FMODUnity.StudioEventEmitter>(go.transform, "IdleSound"));
        GameObject lockedPivot = Child(go.transform, "LockedPivot");
        GameObject bed = Child(lockedPivot.transform, "RespawnPoint");
        bed.tag = "RespawnPointBed";
        bed.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        return raft;
    }

    private static System.Array Menus(params (MenuType type, GameObject menuObject)[] entries)
    {
        System.Type menuClass = typeof(CanvasHelper).GetNestedType("Menu", System.Reflection.BindingFlags.NonPublic);
        System.Array menus = System.Array.CreateInstance(menuClass, entries.Length);
        for (int i = 0; i < entries.Length; i++)
        {
            menus.SetValue(System.Activator.CreateInstance(menuClass).Set("menuType", entries[i].type).Set("menuObject", entries[i].menuObject), i);
        }
        return menus;
    }

    private static Text UIText(Transform parent, string name)
    {
        return Add<Text>(parent, name);
    }

    private static DisplayTextManager DisplayTexts(Transform canvas)
    {
        DisplayTextManager manager = Add<DisplayTextManager>(canvas, "DisplayTexts");
        Text[] Texts(string name)
        {
            Text[] texts = { UIText(manager.transform, name + "0"), UIText(manager.transform, name + "1") };
            foreach (Text text in texts)
            {
                text.gameObject.SetActive(false);
            }
            return texts;
        }
        manager.Set("texts", Texts("Text")).Set("keyTexts", Texts("Key"));
        return manager;
    }

    private static GameObject PauseMenuPart(Transform canvas)
    {
        PauseMenu menu = Add<PauseMenu>(canvas, "PauseMenu");
        menu.pausePanel = Child(menu.transform, "PausePanel");
        Transform t = menu.pausePanel.transform;
        menu.buttonHolderPanel = Child(t, "Buttons");
        menu.yesNoPanel = Child(t, "YesNoPanel");
        menu.yesNoPanelUnstuck = Child(t, "YesNoUnstuckPanel");
        menu.savePanel = Child(t, "SavePanel");
        menu.unstuckPanel = Child(t, "UnstuckPanel");
        foreach ((GameObject panel, string name, string method) in new[]
        {
            (menu.buttonHolderPanel, "SaveButton", nameof(PauseMenu.Button_SaveGame)),
            (menu.buttonHolderPanel, "ContinueButton", nameof(PauseMenu.ContinuePlaying)),
            (menu.buttonHolderPanel, "OptionsButton", nameof(PauseMenu.OpenOptionMenu)),
            (menu.buttonHolderPanel, "ExitToMenuButton", nameof(PauseMenu.ExitToMainMenuButton)),
            (menu.buttonHolderPanel, "ExitGameButton", nameof(PauseMenu.ExitApplicationButton)),
            (menu.unstuckPanel, "UnstuckButton", nameof(PauseMenu.Button_Unstuck)),
            (menu.yesNoPanelUnstuck, "YesUnstuckButton", nameof(PauseMenu.Button_YesUnstuck)),
            (menu.yesNoPanelUnstuck, "NoUnstuckButton", nameof(PauseMenu.Button_NoUnstuck)),
            (menu.yesNoPanel, "YesExitButton", nameof(PauseMenu.Button_YesExit)),
            (menu.yesNoPanel, "NoExitButton", nameof(PauseMenu.Button_NoExit)),
            (menu.savePanel, "ExitWithSaveButton", nameof(PauseMenu.Button_Exit_WithSave)),
            (menu.savePanel, "ExitWithoutSaveButton", nameof(PauseMenu.Button_Exit_WithoutSave)),
        })
        {
            Add<Button>(panel.transform, name).onClick.AddPersistentListener(menu, method);
        }
        Transform save = menu.buttonHolderPanel.transform.Find("SaveButton");
        menu.Set("button_save", save.GetComponent<Button>()).Set("text_save", UIText(save, "Text"));
        menu.Set("text_gamemode", UIText(t, "GameMode")).Set("text_host", UIText(t, "Host"));
        return menu.pausePanel;
    }

    private static void InventoryPart(Transform canvas)
    {
        GameObject inventory = Child(canvas, "Inventory");
        Hotbar hotbar = Add<Hotbar>(inventory.transform, "Hotbar");
        for (int i = 0; i < 10; i++)
        {
            InventorySlot(hotbar.transform, "HotSlot" + i, SlotType.Hotbar);
        }
        PlayerInventory player = Add<PlayerInventory>(inventory.transform, "PlayerInventory");
        for (int i = 0; i < 20; i++)
        {
            InventorySlot(player.transform, "Slot" + i, SlotType.Normal);
        }
        for (int i = 0; i < 3; i++)
        {
            InventorySlot(player.transform, "EquipSlot" + i, SlotType.Equipment);
        }
        player.itemNameText = UIText(player.transform, "ItemName");
        player.itemDescriptionText = UIText(player.transform, "ItemDescription");
        player.itemImage = Add<Image>(player.transform, "ItemImage");
        Add<InventoryPickup>(canvas, "InventoryPickup").Set("pickupText", UIText(canvas, "PickupText"));
    }

    private static void InventorySlot(Transform parent, string name, SlotType type)
    {
        Slot slot = type == SlotType.Equipment ? Add<Slot_Equip>(parent, name) : Add<Slot>(parent, name);
        slot.slotType = type;
        slot.imageComponent = Add<Image>(slot.transform, "Image");
        slot.textComponent = UIText(slot.transform, "Amount");
    }
}
