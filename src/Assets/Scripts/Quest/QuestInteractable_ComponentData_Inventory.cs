using System;
using System.Collections.Generic;

[Serializable]
public class QuestInteractable_ComponentData_Inventory
{
    public int objectStateIndex = 1;
    public List<QuestItem> questItemYield = new List<QuestItem>();
}
