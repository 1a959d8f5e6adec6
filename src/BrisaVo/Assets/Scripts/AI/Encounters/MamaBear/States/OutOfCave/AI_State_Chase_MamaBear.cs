/*
 * On the host, once the lure-placed quest is finished, replaces the chase's distance-from-origin
 * limit with the serialized lure value, which defaults to 20.
 */
using UnityEngine;

public class AI_State_Chase_MamaBear : AI_State_Chase
{
    [SerializeField] private float distanceFromOriginLure = 20;

    public override void EnterState()
    {
        base.EnterState();
        if (Dravelin_Network.IsHost)
        {
            if (distanceFromOrigin != distanceFromOriginLure)
                if (QuestProgressTracker.HasFinishedQuest(QuestType.MamaBearLurePlaced))
                    distanceFromOrigin = distanceFromOriginLure;
        }
    }
}
