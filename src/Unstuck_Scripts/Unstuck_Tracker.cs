/*
 * Detects when a transform has stayed within trackedPosDistance of an anchor position for
 * stuckDurationRequiredSeconds, and raises OnStuckValueChanged whenever the stuck state changes.
 * Update adds time while the target stays near LatestTrackedPos, and moves the anchor and resets
 * the time when the target leaves. Unstuck moves the target to the nearest registered unstuck
 * point, or calls StuckFixTPRaft when ShouldTPToRaft says so, then clears the stuck state.
 * Subclasses can override the validity check, the teleport and the raft case.
 */
using UnityEngine;
using Steamworks;
using System;

public class Unstuck_Tracker : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Invoked with the new stuck value and this tracker; Start adds an empty handler, so it is not
    /// null after Start.
    /// </summary>
    public Action<bool, Unstuck_Tracker> OnStuckValueChanged;

    [SerializeField]
    private float trackedPosDistance = 3;

    [SerializeField]
    private float stuckDurationRequiredSeconds = 30;

    [SerializeField]
    private float stuckDurationRequiredDeadSeconds = 120;

    /// <summary>
    /// Added to the destination's y so the target lands above the unstuck point rather than on it.
    /// </summary>
    [SerializeField]
    protected float teleportedPointDestinationYOffset = 1;

    private Vector3 latestTrackedPos;
    public Vector3 LatestTrackedPos
    {
        get { return latestTrackedPos; }
        set { latestTrackedPos = value; }
    }

    [SerializeField]
    protected Transform tracked;

    /// <summary>
    /// Seconds spent within trackedPosDistance of LatestTrackedPos; reset to zero on leaving that
    /// range or on SetIsStuck(false).
    /// </summary>
    private float currentStuckProgress = 0;

    /// <summary>
    /// The last state announced, so Update raises the event only on a change and not every frame.
    /// </summary>
    private bool currentlyStuck = false;

    public bool IsConsideredStuck
    {
        get
        {
            return currentStuckProgress >= stuckDurationRequiredSeconds;
        }
    }

    public bool IsConsideredStuckWhileDead
    {
        get
        {
            return currentStuckProgress >= stuckDurationRequiredDeadSeconds;
        }
    }

    private Dravelin_Network network;

    public virtual bool IsUpdateValid
    {
        get
        {
            return tracked != null;
        }
    }
    #endregion

    private void TestStuckValueChanged(bool value, Unstuck_Tracker tracker)
    {

    }

    protected virtual void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;

        // Without an assigned target, the tracker watches its own transform.
        if (tracked == null)
            tracked = transform;

        OnStuckValueChanged += TestStuckValueChanged;
    }

    private void Update()
    {
        if (!IsUpdateValid)
            return;

        Vector3 currentPos = tracked.transform.position;

        // Distance is measured from the anchor, not from last frame's position, so slow drift
        // still counts until it adds up to trackedPosDistance; e.g. with 3 units, creeping 2 units
        // in 30 s still counts as stuck.
        if (IsWithinDistanceOfPosition(LatestTrackedPos, tracked.transform))
        {
            currentStuckProgress += Time.deltaTime;
        }
        else
        {
            LatestTrackedPos = currentPos;
            currentStuckProgress = 0;
        }

        if (IsConsideredStuck)
        {
            if (!currentlyStuck)
                SetIsStuck(true);
        }
        else
        {
            if (currentlyStuck)
                SetIsStuck(false);
        }
    }

    public virtual void Unstuck()
    {
        Vector3 currentPos = tracked.transform.position;

        // With no points registered, this returns currentPos itself, which makes the base
        // ShouldTPToRaft check true.
        Vector3 theClosestUnstuckPoint = Unstuck_PointManager.GetClosestUnstuckPoint(currentPos);

        if (ShouldTPToRaft(currentPos, theClosestUnstuckPoint))
        {
            StuckFixTPRaft();
        }
        else
        {
            Teleport(theClosestUnstuckPoint);
        }

        // Clears the progress and announces not stuck even if the tracker was not stuck.
        SetIsStuck(false);
    }

    protected virtual void Teleport(Vector3 point)
    {
        Vector3 theClosestUnstuckPointAdjustedRestPosition = point;
        theClosestUnstuckPointAdjustedRestPosition.y += teleportedPointDestinationYOffset;
        tracked.transform.position = theClosestUnstuckPointAdjustedRestPosition;
    }

    /// <summary>
    /// Set is stuck, also notifies all subscribers of OnStuckValueChanged of change.
    /// </summary>
    /// <param name="isStuck"></param>
    protected void SetIsStuck(bool isStuck)
    {
        // Progress is reset only when unsticking; setting stuck keeps the accumulated time, so
        // IsConsideredStuck stays true.
        if (!isStuck)
            currentStuckProgress = 0;

        currentlyStuck = isStuck;
        SendOnStuckValueChanged(isStuck);
    }

    protected virtual bool ShouldTPToRaft(Vector3 originPoint, Vector3 destinationPoint)
    {
        // Equal points mean no unstuck point was found; a target parented to the raft also takes
        // the raft path.
        if (originPoint == destinationPoint || tracked.transform.ParentedToRaft())
            return true;

        return false;
    }

    protected virtual void StuckFixTPRaft()
    {
        
    }

    #region Events

    private void SendOnStuckValueChanged(bool value)
    {
        OnStuckValueChanged?.Invoke(value, this);
    }

    #endregion

    private bool IsWithinDistanceOfPosition(Vector3 pos, Transform tracked)
    {
        // Strict less-than, so a move of exactly trackedPosDistance counts as leaving and resets
        // the anchor.
        if (Vector3.Distance(pos, tracked.position) < trackedPosDistance)
            return true;

        return false;
    }
}
