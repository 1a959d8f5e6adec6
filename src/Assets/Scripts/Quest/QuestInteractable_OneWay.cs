using UnityEngine;

public class QuestInteractable_OneWay : QuestInteractable
{
    [SerializeField] private Transform interactableSide;

    protected override bool CanInteract(Network_Player player)
    {
        Transform side = interactableSide != null ? interactableSide : transform;
        return base.CanInteract(player) && Vector3.Dot(side.forward, player.transform.position - side.position) > 0f;
    }
}
