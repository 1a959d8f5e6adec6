/*
 * Blueprint research notification: each info entry is built from a blueprint item, and Show
 * dequeues one entry to set the text and icon before animating.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Notification_ResearchBlueprint_Info
{
    public string itemName;
    public Sprite itemSprite;

    public Notification_ResearchBlueprint_Info(Item_Base blueprintItem)
    {
        // The name and sprite come from the item that the blueprint's recipe points to, not from
        // the blueprint item itself.
        this.itemName = blueprintItem.settings_recipe.BlueprintItem.settings_Inventory.DisplayName;
        this.itemSprite = blueprintItem.settings_recipe.BlueprintItem.settings_Inventory.Sprite;
    }
}

public class Notification_ResearchBlueprint : Notification_Animated
{
    [SerializeField] private Text text_itemName;
    [SerializeField] private Image image_itemImage;

    public Queue<Notification_ResearchBlueprint_Info> infoQue = new Queue<Notification_ResearchBlueprint_Info>();

    public override void Show()
    {
        Notification_ResearchBlueprint_Info info = infoQue.Dequeue();

        text_itemName.text = info.itemName;
        image_itemImage.sprite = info.itemSprite;


        base.Show();
    }
}
