/*
 * The player version of the stuck tracker: it runs only for the local player, switches from the
 * water controller to the ground controller before teleporting, and uses the player's walkable
 * block position as the raft fix.
 */
using UnityEngine;
using Steamworks;

public class Unstuck_Tracker_Player : Unstuck_Tracker
{
    #region Fields
    [SerializeField]
    private Network_Player trackedPlayer;

    public override bool IsUpdateValid
    {
        get
        {
            // Trackers on remote players' copies never accumulate progress or raise stuck events.
            return base.IsUpdateValid && trackedPlayer.IsLocalPlayer;
        }
    }
    #endregion

    #region Methods
    protected override void Start()
    {
        base.Start();

        // Falls back to the Network_Player on the tracked transform, or on this object when there
        // is no tracked transform.
        if (trackedPlayer == null)
            trackedPlayer = tracked != null ? tracked.GetComponent<Network_Player>() : GetComponent<Network_Player>();

    }

    protected override void Teleport(Vector3 point)
    {
        if (trackedPlayer.PersonController.controllerType == ControllerType.Water)
            trackedPlayer.PersonController.SwitchControllerType(ControllerType.Ground);

        base.Teleport(point);
    }

    protected override void StuckFixTPRaft()
    {
        base.StuckFixTPRaft();
        trackedPlayer.SetToWalkableBlockPosition();
    }

    protected override bool ShouldTPToRaft(Vector3 originPoint, Vector3 destinationPoint)
    {
        // A player in the water controller always takes the raft path instead of going to the
        // nearest point.
        if (trackedPlayer.PersonController.controllerType == ControllerType.Water)
            return true;

        return base.ShouldTPToRaft(originPoint, destinationPoint);
    }

    #endregion
}
