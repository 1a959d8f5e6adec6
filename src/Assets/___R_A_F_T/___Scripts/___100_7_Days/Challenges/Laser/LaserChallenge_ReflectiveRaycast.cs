/*
 * Makes laser hits on objects tagged laserTargetTag fire their QuestInteractable over the network,
 * only on the host and at most once per cooldown, one timestamp shared by all targets.
 */
using UnityEngine;

/// <summary>
/// ReflectiveRaycast that triggers quest interactables tagged as laser targets
/// </summary>
public class LaserChallenge_ReflectiveRaycast : ReflectiveRaycast
{
    public string laserTargetTag = "LaserTarget";
    public float questInteractionCooldown = 1f;

    private float questInteractTimeStamp;

    protected override void HandleCastInteract(GameObject go)
    {
        base.HandleCastInteract(go);

        if (
            Dravelin_Network.IsHost
            && Time.time - questInteractTimeStamp > questInteractionCooldown
            && go != null
            && go.CompareTag(laserTargetTag)
        )
        {
            // The tagged object must carry a QuestInteractable.
            go.GetComponent<QuestInteractable>().SendOnInteractNetwork();
            questInteractTimeStamp = Time.time;
        }
    }
}
