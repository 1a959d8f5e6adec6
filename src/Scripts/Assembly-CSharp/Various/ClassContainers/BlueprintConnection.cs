/*
 * Serializable pairing of a blueprint item with its actual item and sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class BlueprintConnection
{
    public Item_Base blueprintItem;
    public Item_Base actualItem;
    public Sprite sprite;
}
