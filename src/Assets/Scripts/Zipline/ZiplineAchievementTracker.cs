using UnityEngine;

/// <summary>
/// This script sums up everything to achievement
/// </summary>
public class ZiplineAchievementTracker : MonoBehaviour
{
    public Network_Player player;
    // Min distance to track position to achievement
    int minDistanceToTrack = 1;
    float ziplinedDistance = 0;
    Vector3 calcPoint = new Vector3();

    void Start()
    {
        // Only the local player's ziplining is tracked toward achievements.
        if (player.IsLocalPlayer)
        {
            player.ZiplinePlayer.OnZiplineAttach += OnZipAttach;
            player.ZiplinePlayer.OnZiplineDeattach += OnZipDeattach;
        }
    }

    void Update()
    {
        // Track the distance
        if (player.IsLocalPlayer && player.ZiplinePlayer.IsAttachedToZipline)
        {
            // Each crossing adds exactly minDistanceToTrack, however far the player moved. A
            // 2.7-unit move in one frame adds 1 and restarts from the new position.
            if (Vector3.Distance(player.transform.position, calcPoint) > minDistanceToTrack)
            {
                ziplinedDistance += minDistanceToTrack;
                calcPoint = player.transform.position;
            }
        }
    }

    // Initialize the tracking
    private void OnZipAttach()
    {
        // Every ride starts counting from zero at the attach point.
        ziplinedDistance = 0;
        calcPoint = player.transform.position;
    }

    // Calculate achievement progress and deactivate tracking
    private void OnZipDeattach()
    {
        // Rides shorter than one step record nothing.
        if (ziplinedDistance > 0)
        {
            CalculateAchievement();
            ziplinedDistance = 0;
        }
    }

    // Calculations below, adds the total distance and checking if one go was longer than stuffs
    void CalculateAchievement()
    {
        // The distance is truncated to whole units before it is added to the lifetime total.
        AchievementHandler.Stat_player_zipline_distance += (int)ziplinedDistance;
        AchievementHandler.SetStat(StatType.stat_player_zipline_distance, AchievementHandler.Stat_player_zipline_distance);

        // Stores the ride only if it beats the best single ride.
        if (ziplinedDistance > AchievementHandler.Stat_player_zipline_distanceOneGo) {
            AchievementHandler.Stat_player_zipline_distanceOneGo = (int)ziplinedDistance;
            AchievementHandler.SetStat(StatType.stat_player_zipline_distanceOneGo, AchievementHandler.Stat_player_zipline_distanceOneGo);
        }
    }
}
