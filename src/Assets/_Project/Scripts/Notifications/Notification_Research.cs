/*
 * Research notification: callers enqueue the item name, the icon and the researcher's Steam ID.
 * Each Show dequeues one entry, fills the texts and icon, then runs the animated show.
 */
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Notification_Research_Info
{
    public string itemName;
    public Sprite itemSprite;
    public CSteamID researcher;

    public Notification_Research_Info(string itemName, CSteamID researcher, Sprite itemSprite)
    {
        this.itemName = itemName;
        this.researcher = researcher;
        this.itemSprite = itemSprite;
    }
}

public class Notification_Research : Notification_Animated
{
    [SerializeField] private Text text_learnedItem;
    [SerializeField] private Text text_researchedBy;
    [SerializeField] private Image image_item;

    public Queue<Notification_Research_Info> researchInfoQue = new Queue<Notification_Research_Info>();

    public override void Show()
    {
        Notification_Research_Info info = researchInfoQue.Dequeue();

        // The researcher is set on LocalizationParameters before Game/ResearchedBy is fetched, so
        // the term is read while this entry's Steam ID is current.
        LocalizationParameters.remoteSteamID = info.researcher;
        text_researchedBy.text = Helper.GetTerm("Game/ResearchedBy");

        text_learnedItem.text = info.itemName;
        image_item.sprite = info.itemSprite;

        base.Show();
    }
}
