/*
 * Quest item notification: callers enqueue info entries, and each Show dequeues one entry to fill
 * the text and icon before animating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Notification_QuestItem_Info
{
    public string itemName;
    public Sprite itemSprite;

    public Notification_QuestItem_Info(string itemName, int amountAdded, Sprite itemSprite)
    {
        // The amount is baked into the display name, so 3 and "Rope" give "3x Rope".
        this.itemName = amountAdded + "x " +  itemName;
        this.itemSprite = itemSprite;
    }
}

public class Notification_QuestItem : Notification_Animated
{
    [SerializeField] private Text text_itemName;
    [SerializeField] private Image image_itemImage;

    public Queue<Notification_QuestItem_Info> infoQue = new Queue<Notification_QuestItem_Info>();

    public override void Show()
    {
        // Dequeue throws on an empty queue, so an info entry must be enqueued before each Show.
        Notification_QuestItem_Info info = infoQue.Dequeue();

        text_itemName.text = info.itemName;
        image_itemImage.sprite = info.itemSprite;


        base.Show();
    }
}
