using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainSceneUI(Canvas canvas, CanvasHelper helper)
    {
        ChatPart(canvas.transform);
        NotificationsPart(canvas.transform);
        DisplayTextSlots(helper.displayTextManager, 4);
        AddMenus(helper, (MenuType.BuildMenu, BuildMenuPart(canvas.transform)), (MenuType.PaintMenu, ColorMenuPart(canvas.transform)),
            (MenuType.Inventory, canvas.GetComponentInChildren<PlayerInventory>().gameObject));
        new GameObject("NoteBook").AddComponent<NoteBook>();
        NoteBookNotePickup note = Usable(new GameObject("NoteBookNote_1").AddComponent<NoteBookNotePickup>(), new Vector3(0.3f, 0.1f, 0.3f));
        note.pickupItemType = PickupItemType.NoteBookNote;
        note.noteIndex = 1;
        note.networkID = note.gameObject.AddComponent<PickupItem_Networked>();
        note.networkID.spawnType = ObjectSpawnType.GameObject;
        note.transform.SetParent(Object.FindObjectOfType<GameManager>().lockedPivot);
        note.transform.localPosition = new Vector3(1.5f, 0.15f, 1.5f);
        note.gameObject.AddComponent<FrequencyTextMeshPro>().Set("frequencyText", Add<TextMeshPro>(note.transform, "Frequency"));
    }

    static partial void PlayerPrefabUI(Network_Player player)
    {
        NoteBookUI noteBook = Add<NoteBookUI>(player.playerPivot, "NoteBookUI");
        GameObject book = Child(noteBook.transform, "Book");
        noteBook.enhancePoint = Child(book.transform, "EnhancePoint").transform;
        for (uint page = 0; page < 4; page++)
        {
            NoteBookPage bookPage = Add<NoteBookPage>(book.transform, "Page" + page);
            bookPage.pageIndex = page;
            bookPage.Set("pageTitle", Add<TextMeshProUGUI>(bookPage.transform, "Title")).Set("pageNumber", Add<TextMeshProUGUI>(bookPage.transform, "Number"));
            Child(bookPage.transform, "Note" + (page + 1)).AddComponent<Animator>().gameObject.AddComponent<NoteBookNote_Enhancer>()
                .gameObject.AddComponent<NoteBookNote>().noteIndex = (int)page + 1;
        }
        Transform firstNote = book.GetComponentInChildren<NoteBookNote>(true).transform;
        firstNote.gameObject.AddComponent<FrequencyTextMeshProUI>().Set("frequencyText", Add<TextMeshProUGUI>(firstNote, "Frequency"));
        Add<Button>(book.transform, "NextPage").onClick.AddPersistentListener(noteBook, nameof(NoteBookUI.Button_NextPage));
        Add<Button>(book.transform, "PreviousPage").onClick.AddPersistentListener(noteBook, nameof(NoteBookUI.Button_PreviousPage));
        noteBook.Set("bookObject", book);
        PaintBrush brush = ItemInHand<PaintBrush>(player, "PaintBrush");
        brush.paintParticles = Add<ParticleSystem>(brush.transform, "PaintParticles");
        brush.blob_primary = Add<MeshRenderer>(brush.transform, "BlobPrimary");
        brush.blob_primary_half = Add<MeshRenderer>(brush.transform, "BlobPrimaryHalf");
        brush.blob_secondary = Add<MeshRenderer>(brush.transform, "BlobSecondary");
        brush.blob_secondary_half = Add<MeshRenderer>(brush.transform, "BlobSecondaryHalf");
        player.GetComponentInChildren<BlockCreator>(true).Set("selectedBuildableItem", Resources.Load<Item_Base>("IItems/Foundation"));
    }

    /// <summary>The display texts the paint brush needs: its hints use slots up to 3.</summary>
    private static void DisplayTextSlots(DisplayTextManager display, int count)
    {
        foreach (string field in new[] { "texts", "keyTexts" })
        {
            Text[] texts = (Text[])typeof(DisplayTextManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(display);
            display.Set(field, texts.Concat(Enumerable.Range(texts.Length, count - texts.Length).Select(i => UIText(display.transform, field + i))).ToArray());
        }
    }

    private static GameObject ColorMenuPart(Transform canvas)
    {
        ColorMenu colors = Add<ColorMenu>(canvas, "ColorMenu");
        GameObject panel = Child(colors.transform, "ColorPanel");
        panel.SetActive(false);
        colors.cursorCostCollection = Add<CostCollection>(canvas, "PaintCost").Set("costBoxes", new BuildingUI_CostBox[0]);
        SO_ColorValue white = Resources.Load<SO_ColorValue>("ColorValues/White");
        colors.primaryColorPicker = Add<ColorPicker>(panel.transform, "PrimaryColor").Set("selectedColorValue", white);
        colors.secondaryColorPicker = Add<ColorPicker>(panel.transform, "SecondaryColor").Set("selectedColorValue", white);
        SO_ColorValue[] colorValues = Resources.LoadAll<SO_ColorValue>("ColorValues");
        foreach (ColorPicker picker in new[] { colors.primaryColorPicker, colors.secondaryColorPicker })
        {
            foreach (SO_ColorValue color in colorValues)
            {
                Button button = Add<Button>(picker.transform, color.name);
                button.gameObject.AddComponent<Image>().color = color.buttonColor;
                button.onClick.AddPersistentListener(picker, nameof(ColorPicker.SelectButtonFromColor), color);
            }
        }
        return panel;
    }

    /// <summary>Adds menus to those the CanvasHelper already holds.</summary>
    private static void AddMenus(CanvasHelper helper, params (MenuType, GameObject)[] added)
    {
        IEnumerable<object> menus = ((System.Array)typeof(CanvasHelper).GetField("menus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(helper)).Cast<object>();
        helper.Set("menus", Menus(menus.Select(m => ((MenuType)Field(m, "menuType"), (GameObject)Field(m, "menuObject"))).Concat(added).ToArray()));

        static object Field(object menu, string name) => menu.GetType().GetField(name).GetValue(menu);
    }

    private static GameObject BuildMenuPart(Transform canvas)
    {
        BuildMenu menu = Add<BuildMenu>(canvas, "BuildMenu");
        menu.gameObject.AddComponent<Canvas>();
        Transform panel = Child(menu.transform, "BuildPanel").transform;
        menu.Set("buildPanel", panel.gameObject).Set("selectedBlockImage", Add<Image>(panel, "SelectedBlockImage"))
            .Set("selectedBlockName", UIText(panel, "SelectedBlockName")).Set("selectedBlockDescription", UIText(panel, "SelectedBlockDescription"))
            .Set("costColletionPanel", Costs(panel, "PanelCost", true)).Set("costColletionCursor", Costs(menu.transform, "CursorCost", false));
        foreach ((string category, string[] blocks) in new[]
        {
            ("Foundations", new[] { "Foundation" }),
            ("Navigation", new[] { "Sail", "SteeringWheel", "Anchor_Stationary", "Anchor_Throwable", "MotorWheel", "EngineControls", "Reciever", "Antenna" }),
            ("FoodWater", new[] { "CookingStand", "CookingPot", "PurifierStand", "ElectricPurifier", "Cropplot", "Sprinkler", "Scarecrow", "Birdsnest" }),
            ("Mechanics", new[] { "FuelTank", "BiofuelExtractor", "Pipe", "BatteryCharger", "ZiplineBase", "ColorMachine" }),
            ("Other", new[] { "ResearchTable", "Door", "Cupboard", "Storage_Small", "Chair", "Bed", "Sign", "Lantern", "Calendar", "Clock" })
        })
        {
            BuildMenuItem_SelectMainCategory main = Add<BuildMenuItem_SelectMainCategory>(panel, category);
            GameObject row = Child(main.transform, "Blocks");
            main.Set("horizontalParent", row).Set("icon", Add<Image>(main.transform, "Icon")).Set("buildableItem", Resources.Load<Item_Base>("IItems/" + blocks[0]));
            foreach (string block in blocks)
            {
                BuildMenuItem_SelectBlock select = Add<BuildMenuItem_SelectBlock>(row.transform, "Select" + block);
                select.Set("buildableItem", Resources.Load<Item_Base>("IItems/" + block)).Set("icon", Add<Image>(select.transform, "Icon"));
            }
        }
        return panel.gameObject;

        static CostCollection Costs(Transform parent, string name, bool crafting)
        {
            CostCollection costs = Add<CostCollection>(parent, name);
            GameObject sub = Engine.CreatePrefab(name + "Item");
            sub.AddComponent<RectTransform>();
            Image image = Add<Image>(sub.transform, "Icon");
            BuildingUI_CostBox_Sub subPart = crafting ? sub.AddComponent<BuildingUI_Costbox_Sub_Crafting>() : sub.AddComponent<BuildingUI_CostBox_Sub>();
            subPart.itemImage = image;
            if (crafting)
            {
                Button quickCraft = Add<Button>(sub.transform, "QuickCraft");
                quickCraft.gameObject.SetActive(false);
                quickCraft.onClick.AddPersistentListener(subPart, nameof(BuildingUI_Costbox_Sub_Crafting.OnQuickCraft));
                subPart.Set("quickCraftButton", quickCraft);
            }
            BuildingUI_CostBox[] boxes = new BuildingUI_CostBox[2];
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i] = crafting ? Add<BuildingUI_CostBox_CraftingCost>(costs.transform, "Cost" + i) : Add<BuildingUI_CostBox>(costs.transform, "Cost" + i);
                boxes[i].Set("subPrefab", subPart);
                if (crafting)
                {
                    boxes[i].Set("canvasGroup", boxes[i].gameObject.AddComponent<CanvasGroup>());
                }
                boxes[i].Set("subParent", Child(boxes[i].transform, "Items").transform).Set("label", UIText(boxes[i].transform, "Amount"))
                    .Set("displayName", UIText(boxes[i].transform, "Name")).Set("radialImage", Add<Image>(boxes[i].transform, "Radial"));
            }
            return costs.Set("costBoxes", boxes);
        }
    }

    private static void ChatPart(Transform canvas)
    {
        GameObject prefab = Engine.CreatePrefab("ChatMessage");
        prefab.AddComponent<RectTransform>();
        TextMeshProUGUI text = Add<TextMeshProUGUI>(prefab.transform, "Text");
        Text user = Add<Text>(prefab.transform, "Username");
        Image image = Add<Image>(prefab.transform, "Avatar");
        foreach (Component part in new Component[] { text, user, image })
        {
            part.gameObject.AddComponent<RectTransform>();
        }
        ChatMessagePanel panel = prefab.AddComponent<ChatMessagePanel>();
        panel.chatText = text;
        panel.usernameText = user;
        panel.uiImage = image;

        GameObject chat = Child(canvas, "Chat");
        chat.AddComponent<ChatManager>();
        chat.AddComponent<ChatTextFieldController>().Set("inputField", Add<InputField>(chat.transform, "ChatInput"))
            .Set("chatMessagePrefab", panel).Set("chatMessageParent", Child(chat.transform, "ChatMessages").transform);
    }

    private static void NotificationsPart(Transform canvas)
    {
        NotificationManager manager = Add<NotificationManager>(canvas, "Notifications");
        manager.Set("notifications", new List<Notification>
        {
            Show<Notification_NoteBook>("NoteBookNote", null),
            Show<Notification_Research>("Research", "image_item", "text_learnedItem", "text_researchedBy"),
            Show<Notification_ResearchBlueprint>("ResearchBlueprint", "image_itemImage", "text_itemName"),
            Show<Notification_QuestItem>("QuestItem", "image_itemImage", "text_itemName"),
        });

        Notification Show<T>(string identifier, string image, params string[] texts) where T : Notification_Animated
        {
            T notification = Add<T>(manager.transform, identifier + "Notification");
            notification.identifier = identifier;
            notification.Set("animator", notification.gameObject.AddComponent<Animator>());
            foreach (string text in texts)
            {
                notification.Set(text, UIText(notification.transform, text));
            }
            return image == null ? notification : notification.Set(image, Add<Image>(notification.transform, image));
        }
    }
}
