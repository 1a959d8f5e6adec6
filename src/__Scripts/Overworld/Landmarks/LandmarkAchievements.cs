/*
 * Unlocks an achievement when the local player is closer than checkDistance to a reference
 * transform, checking every frame. Start resolves the player and uses this transform when no
 * checkFrom is set. The scene view draws the radius as a black wire sphere.
 */
using UnityEngine;

public class LandmarkAchievement : MonoBehaviour
{
    public float checkDistance;

    public AchievementType achievementType;

    [SerializeField]
    bool drawGizmosWhenNotSelected;
    [SerializeField]
    Transform checkFrom;

    Network_Player localPlayer;

    private void Start()
    {
        if (localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
        }
        if (checkFrom == null)
        {
            checkFrom = transform;
        }
    }

    private void Update()
    {
        UpdateAchivementCheck();
    }

    private void OnDrawGizmos()
    {
        DrawSphereGizmo();
    }


    void DrawSphereGizmo()
    {
        Gizmos.color = Color.black;
        if (checkFrom != null)
        {
            Gizmos.DrawWireSphere(checkFrom.position, checkDistance);
        }

    }

    void UpdateAchivementCheck()
    {
        if (CheckIfInDistance())
        {
            UnlockLandmarkAchievement();
        }
    }

    bool CheckIfInDistance()
    {
        if (localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
        }
        if (localPlayer == null)
        {
            return false;
        }
        // The test is strictly less than, so a player exactly checkDistance away does not count.
        // While the player stays in range, the unlock is called again every frame.
        return Vector3.Distance(checkFrom.position, localPlayer.transform.position) < checkDistance;
    }

    void UnlockLandmarkAchievement()
    {
        AchievementHandler.UnlockAchievement(achievementType);
    }
}
