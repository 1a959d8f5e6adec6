using System.Collections.Generic;
using FMODUnity;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class Inventory_ResearchTable : Inventory
{
    public static bool hasBeenSaved;

    public GameObject slotPrefab;

    public GridLayoutGroup gridLayoutGroup;

    [SerializeField]
    private ResearchMenuItem menuItemPrefab;

    [SerializeField]
    private Transform menuItemParent;

    [SerializeField]
    [EventRef]
    private string eventRef_research = string.Empty;

    [HideInInspector]
    public Dravelin_Network network;

    [HideInInspector]
    public ResearchTable activeTable;

    private List<ResearchMenuItem> menuItems;

    private List<Item_Base> researchedItems = new List<Item_Base>();

    protected override void Awake()
    {
        base.Awake();
        ComponentManager<Inventory_ResearchTable>.Value = this;
    }

    protected override void Start()
    {
        base.Start();
        network = ComponentManager<Dravelin_Network>.Value;
        SortMenuItems();
    }

    public void SetTable(ResearchTable table)
    {
        activeTable = table;
    }

    public List<ResearchMenuItem> GetMenuItems()
    {
        if (menuItems == null)
        {
            menuItems = new List<ResearchMenuItem>();
            foreach (Item_Base item in ItemManager.GetAllItems())
            {
                if (item.settings_recipe.NewCost.Length > 0 && !item.settings_recipe.LearnedFromBeginning && !item.settings_recipe.HiddenInResearchTable && !item.settings_recipe.IsBlueprint)
                {
                    ResearchMenuItem menuItem = Instantiate(menuItemPrefab, menuItemParent);
                    menuItem.Initialize(item, this);
                    menuItems.Add(menuItem);
                }
            }
        }
        return menuItems;
    }

    public List<Item_Base> GetResearchedItems()
    {
        return researchedItems;
    }

    public bool HasBeenResearched(Item_Base item)
    {
        return researchedItems.Contains(item);
    }

    public bool Research(Item_Base item, bool playSound)
    {
        if (item == null || HasBeenResearched(item) || !GetMenuItems().Exists(menuItem => menuItem.RequiresIngredient(item)))
        {
            return false;
        }
        researchedItems.Add(item);
        if (playSound)
        {
            RuntimeManager.PlayOneShot(eventRef_research);
        }
        SortMenuItems();
        return true;
    }

    public void Button_Research()
    {
        if (activeTable == null || activeTable.Slot.IsEmpty)
        {
            return;
        }
        Message_ResearchTable_ResearchOrLearn message = new Message_ResearchTable_ResearchOrLearn(Messages.ResearchTable_Research, activeTable, network.LocalSteamID, activeTable.Slot.itemInstance.UniqueIndex);
        if (Dravelin_Network.IsHost)
        {
            if (activeTable.Deserialize(message, network.LocalSteamID))
            {
                network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        else
        {
            network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public bool CanResearchBlueprint(Item_Base blueprint)
    {
        return blueprint != null && blueprint.settings_recipe.IsBlueprint && !HasBeenResearched(blueprint);
    }

    public bool ResearchBlueprint(Item_Base blueprint)
    {
        if (!CanResearchBlueprint(blueprint))
        {
            return false;
        }
        researchedItems.Add(blueprint);
        if (Learn(blueprint.settings_recipe.BlueprintItem))
        {
            ShowNotification<Notification_ResearchBlueprint>("ResearchBlueprint")?.infoQue.Enqueue(new Notification_ResearchBlueprint_Info(blueprint));
        }
        return true;
    }

    public bool LearnItem(Item_Base item, CSteamID learnerID)
    {
        if (!Learn(item))
        {
            return false;
        }
        ShowNotification<Notification_Research>("Research")?.researchInfoQue.Enqueue(new Notification_Research_Info(item.settings_Inventory.DisplayName, learnerID, item.settings_Inventory.Sprite));
        return true;
    }

    private bool Learn(Item_Base item)
    {
        if (item == null || item.settings_recipe.Learned)
        {
            return false;
        }
        item.settings_recipe.Learned = true;
        SortMenuItems();
        return true;
    }

    public static T ShowNotification<T>(string identifier) where T : Notification
    {
        NotificationManager manager = ComponentManager<NotificationManager>.Value;
        return manager == null ? null : manager.ShowNotification(identifier) as T;
    }

    public void LearnItemNetworked(Item_Base item, CSteamID learnerID)
    {
        Network_Player player = network.GetPlayerFromID(learnerID);
        Message_ResearchTable_ResearchOrLearn message = new Message_ResearchTable_ResearchOrLearn(Messages.ResearchTable_Learn, player, learnerID, item.UniqueIndex);
        if (Dravelin_Network.IsHost)
        {
            if (LearnItem(item, learnerID))
            {
                network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        else
        {
            network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void LearnAllRecipesInstantly()
    {
        foreach (ResearchMenuItem menuItem in GetMenuItems())
        {
            menuItem.LearnInstantly();
        }
        SortMenuItems();
    }

    public void SortMenuItems()
    {
        List<ResearchMenuItem> sorted = new List<ResearchMenuItem>(GetMenuItems());
        sorted.Sort((a, b) => SortValue(a).CompareTo(SortValue(b)));
        for (int i = 0; i < sorted.Count; i++)
        {
            sorted[i].Refresh();
            sorted[i].transform.SetSiblingIndex(i);
        }
    }

    private static int SortValue(ResearchMenuItem menuItem)
    {
        if (menuItem.Learned)
        {
            return 2;
        }
        return menuItem.CanLearn() ? 0 : 1;
    }
}
