using UnityEngine;

[CreateAssetMenu(fileName = "Restriction", menuName = "Raft/WorldEventRestriction")]
public class Restriction : ScriptableObject
{
    public int minimumDay;
    public bool onlyWhenNoOtherEventActive;

    public bool IsRestricted(WorldEvent worldEvent)
    {
        if (WorldManager.DayCounter < minimumDay)
        {
            return true;
        }

        return onlyWhenNoOtherEventActive && WorldEventManager.worldEvents.Exists(e => e != worldEvent && e.isActive);
    }
}
