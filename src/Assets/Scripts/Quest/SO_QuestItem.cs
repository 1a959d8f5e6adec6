using UnityEngine;

[CreateAssetMenu(fileName = "QuestItem", menuName = "Raft/QuestItem")]
public class SO_QuestItem : ScriptableObject
{
    public QuestItemType questItemType;
    public string displayName;
    public Sprite itemImage;
    public int maxCount = 99;
}
