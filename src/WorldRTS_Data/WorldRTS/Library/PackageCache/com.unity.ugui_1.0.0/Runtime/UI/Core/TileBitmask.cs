/*
 * Picks meshes and a rotation for a grid tile from which of its six neighbours of the same bitmask
 * type are present. Neighbours are looked up through TileBitmaskManager at fixed offsets in
 * locked-pivot local space. They are dropped when either tile's axis rule forbids the link, and
 * optionally when a raycast between them is blocked. The surviving six slots are summed into a
 * value from 0 to 63, which the manager turns into a TileBitmaskConnection whose meshes and euler
 * rotation are applied. A tile that lost neighbours to the raycast is flagged semiCompleteVisual,
 * and refreshing neighbours flood-fills through such tiles with a shared visited list so each is
 * refreshed once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BitmaskTile : MonoBehaviour
{
    /// <summary>
    /// All links in every direction, None links nowhere, and each other value allows only the one
    /// signed direction of this tile's own axis, as resolved in CanConnectToBitmaskTile.
    /// </summary>
    public Axis axisConnection = Axis.All;

    [SerializeField]
    private TileBitmaskType bitmaskType;

    [SerializeField]
    private string acceptableCollisionTag = "Untagged";

    /// <summary>
    /// OnMeshChange fires after each mesh assignment; OnCompleteVisual fires when a refresh finds
    /// no hidden neighbours on a tile that was semi-complete before.
    /// </summary>
    public System.Action OnMeshChange, OnCompleteVisual;

    public TileBitmaskType BitmaskType { get => bitmaskType; }

    [SerializeField]
    public Transform rotationTransform;

    /// <summary>
    /// Filter i receives mesh i of the chosen connection.
    /// </summary>
    public MeshFilter[] meshFilters;
    [SerializeField]
    private bool useRaycastNeighbourCheck = false;

    public int currentBitmaskValue = 0;
    /// <summary>
    /// True after a refresh in which at least one neighbour was removed for lacking line of sight.
    /// </summary>
    public bool semiCompleteVisual = false;

    public BitmaskTile[] GetNeighbours()
    {
        // Slot order is forward, left, right, back, top, bottom; GetBitmaskValueFromNeighbours
        // weights the slots by this order.
        BitmaskTile[] neighBours = new BitmaskTile[6];

        //check neighbours
        Vector3 localPos = BlockCreator.WorldToLocalLockedPivot(transform.position);
        // Horizontal neighbours sit 1.5 units away and vertical ones 1.21; TileExistAtPosition
        // snaps the probe position to the build grid before comparing.
        BitmaskTile forwardTile = TileBitmaskManager.TileExistAtPosition(BitmaskType, localPos + Vector3.forward * 1.5f);
        BitmaskTile leftTile = TileBitmaskManager.TileExistAtPosition(BitmaskType, localPos - Vector3.right * 1.5f);
        BitmaskTile rightTile = TileBitmaskManager.TileExistAtPosition(BitmaskType, localPos + Vector3.right * 1.5f);
        BitmaskTile backTile = TileBitmaskManager.TileExistAtPosition(BitmaskType, localPos - Vector3.forward * 1.5f);
        BitmaskTile topTile = TileBitmaskManager.TileExistAtPosition(BitmaskType, localPos + Vector3.up * 1.21f);
        BitmaskTile bottomTile = TileBitmaskManager.TileExistAtPosition(BitmaskType, localPos - Vector3.up * 1.21f);

        // First filter: this tile's own axis rule must allow the link.
        if (!CanConnectToBitmaskTile(forwardTile))
            forwardTile = null;

        if (!CanConnectToBitmaskTile(leftTile))
            leftTile = null;

        if (!CanConnectToBitmaskTile(rightTile))
            rightTile = null;

        if (!CanConnectToBitmaskTile(backTile))
            backTile = null;

        if (!CanConnectToBitmaskTile(topTile))
            topTile = null;

        if (!CanConnectToBitmaskTile(bottomTile))
            bottomTile = null;

        // Second filter: a restricted neighbour must also allow the link back to this tile; top
        // and bottom get only the first filter.
        if (forwardTile != null && forwardTile.axisConnection != Axis.All && !forwardTile.CanConnectToBitmaskTile(this))
            forwardTile = null;

        if (backTile != null && backTile.axisConnection != Axis.All && !backTile.CanConnectToBitmaskTile(this))
            backTile = null;

        if (leftTile != null && leftTile.axisConnection != Axis.All && !leftTile.CanConnectToBitmaskTile(this))
            leftTile = null;

        if (rightTile != null && rightTile.axisConnection != Axis.All && !rightTile.CanConnectToBitmaskTile(this))
            rightTile = null;

        if (forwardTile != null && forwardTile.axisConnection != Axis.All && !forwardTile.CanConnectToBitmaskTile(this))
            forwardTile = null;

        if (backTile != null && backTile.axisConnection != Axis.All && !backTile.CanConnectToBitmaskTile(this))
            backTile = null;

        neighBours[0] = forwardTile;
        neighBours[1] = leftTile;
        neighBours[2] = rightTile;
        neighBours[3] = backTile;
        neighBours[4] = topTile;
        neighBours[5] = bottomTile;

        return neighBours;
    }

    public bool ExcludeOutOfSightNeighbours(ref BitmaskTile[] neighbours)
    {
        // Neighbours are cleared in place through the array; the result is true if any was
        // removed, and false whenever this tile has raycast checks off.
        bool shouldBePartOfList = false;
        if (useRaycastNeighbourCheck)
        {
            if (neighbours[0] != null)
                if (!HasVisionToBitmaskTile(neighbours[0]))
                {
                    neighbours[0] = null;
                    shouldBePartOfList = true;
                }

            if (neighbours[1] != null)
                if (!HasVisionToBitmaskTile(neighbours[1]))
                {
                    neighbours[1] = null;
                    shouldBePartOfList = true;
                }

            if (neighbours[2] != null)
                if (!HasVisionToBitmaskTile(neighbours[2]))
                {
                    neighbours[2] = null;
                    shouldBePartOfList = true;
                }

            if (neighbours[3] != null)
                if (!HasVisionToBitmaskTile(neighbours[3]))
                {
                    neighbours[3] = null;
                    shouldBePartOfList = true;
                }

            if (neighbours[4] != null)
                if (!HasVisionToBitmaskTile(neighbours[4]))
                {
                    neighbours[4] = null;
                    shouldBePartOfList = true;
                }

            if (neighbours[5] != null)
                if (!HasVisionToBitmaskTile(neighbours[5]))
                {
                    neighbours[5] = null;
                    shouldBePartOfList = true;
                }
        }
        return shouldBePartOfList;
    }

    public void FloodFillOutdatedVisuals(List<BitmaskTile> touchedBitmaskTiles)
    {
        //this function avoid doing unnecessary refresh of bitmask tiles via flood-fill

        if (touchedBitmaskTiles.Contains(this))
            return; //dont flood fill if already flood filled these tiles

        // Marking before refreshing stops the recursion from coming back to this tile through a
        // cycle of neighbours.
        touchedBitmaskTiles.Add(this);
        Refresh(false);

        //flood fill neighbours
        foreach (var neighbour in GetNeighbours())
        {
            // Only neighbours still semi-complete are followed, so the fill stops at tiles whose
            // visuals are already complete.
            if (neighbour != null)
                if(neighbour.semiCompleteVisual)
                    neighbour.FloodFillOutdatedVisuals(touchedBitmaskTiles);
        }
    }

    public void Refresh(bool refreshNeighbour)
    {
        BitmaskTile[] neighbours = GetNeighbours();
        // Filtering happens before the value is computed, so hidden neighbours count as absent.
        bool shouldBeAddedToList = ExcludeOutOfSightNeighbours(ref neighbours);

        // OnCompleteVisual is checked against the old semiCompleteVisual, before it is overwritten
        // on the next line.
        if (!shouldBeAddedToList && semiCompleteVisual && OnCompleteVisual != null)
            OnCompleteVisual();

        semiCompleteVisual = shouldBeAddedToList;
        currentBitmaskValue = GetBitmaskValueFromNeighbours(neighbours);
        
        // Neighbours are refreshed before this tile's own meshes are assigned.
        if (refreshNeighbour)
            RefreshNeighbours();

        TileBitmaskConnection bitmaskConnection = TileBitmaskManager.GetBitmaskConnectionFromBitmaskValue(BitmaskType, currentBitmaskValue);

        AssignMeshesFromConnection(bitmaskConnection);
    }

    public void RefreshNeighbours()
    {
        BitmaskTile[] neighbours = GetNeighbours();
        RefreshNeighbours(neighbours);
    }

    private void RefreshNeighbours(BitmaskTile[] neighbours)
    {
        //update neighbours
        if (neighbours != null)
        {
            // The list is created only when a semi-complete neighbour exists, and one list is
            // shared by every flood fill started from this call.
            List<BitmaskTile> touchedBitmaskTiles = null; //initialized on first touched

            for (int i = 0; i < neighbours.Length; i++)
            {
                BitmaskTile neighbour = neighbours[i];

                if (neighbour != null)
                {
                    if (neighbour.semiCompleteVisual)
                    {
                        if (touchedBitmaskTiles == null)
                        {
                            touchedBitmaskTiles = new List<BitmaskTile>();
                            touchedBitmaskTiles.Add(this); //pre-add current tile, we are updating its neighbour before itself to avoid unnecessary refresh thus not knowing about itself. 
                        }
                        neighbour.FloodFillOutdatedVisuals(touchedBitmaskTiles);
                    }
                    else
                    {
                        // Complete neighbours get a single refresh that does not spread further.
                        neighbour.Refresh(false);
                    }
                }

            }
        }
    }
    
    /// <summary>
    /// Returns false for a missing tile and for Axis.None, and true for Axis.All without any
    /// geometry check.
    /// </summary>
    private bool CanConnectToBitmaskTile(BitmaskTile otherBitmaskTile)
    {
        if (otherBitmaskTile == null) return false;

        //all axis can connect
        if (axisConnection == Axis.All) return true;

        if (axisConnection == Axis.None) return false;

        Vector3 otherLocalPos = BlockCreator.WorldToLocalLockedPivot(otherBitmaskTile.transform.position);
        Vector3 localPos = BlockCreator.WorldToLocalLockedPivot(transform.position);
        // Both positions are snapped so the direction between them is a grid offset.
        BlockCreator.SnapBuildPosition(ref otherLocalPos);
        BlockCreator.SnapBuildPosition(ref localPos);

        Vector3 fromThisToOtherDir = otherLocalPos - localPos;

        Transform lockPivot = SingletonGeneric<GameManager>.Singleton.lockedPivot;
        Vector3 lockedAxis = Vector3.zero;

        switch (axisConnection)
        {
            case Axis.X:
                lockedAxis = lockPivot.InverseTransformDirection(this.transform.right); //we need it local to satellite lock pivot
                lockedAxis = ExtensionMethods.RoundToDividable(lockedAxis, 0.5f);
                break;
            case Axis.NX:
                lockedAxis = lockPivot.InverseTransformDirection(-this.transform.right); //we need it local to satellite lock pivot
                lockedAxis = ExtensionMethods.RoundToDividable(lockedAxis, 0.5f);
                break;
            case Axis.Y:
                lockedAxis = lockPivot.InverseTransformDirection(this.transform.up); //we need it local to satellite lock pivot
                lockedAxis = ExtensionMethods.RoundToDividable(lockedAxis, 0.5f);
                break;
            case Axis.NY:
                lockedAxis = lockPivot.InverseTransformDirection(-this.transform.up); //we need it local to satellite lock pivot
                lockedAxis = ExtensionMethods.RoundToDividable(lockedAxis, 0.5f);
                break;
            case Axis.Z:
                lockedAxis = lockPivot.InverseTransformDirection(this.transform.forward); //we need it local to satellite lock pivot
                lockedAxis = ExtensionMethods.RoundToDividable(lockedAxis, 0.5f);
                break;
            case Axis.NZ:
                lockedAxis = lockPivot.InverseTransformDirection(-this.transform.forward); //we need it local to satellite lock pivot
                lockedAxis = ExtensionMethods.RoundToDividable(lockedAxis, 0.5f);
                break;
        }

        // Example: with Axis.Z and this tile's forward mapping to (0,0,1), a tile 1.5 ahead gives
        // (0,0,1.5), which normalizes to (0,0,1) and connects; a tile above gives (0,1.21,0) and
        // does not.
        return lockedAxis.normalized == fromThisToOtherDir.normalized;
    }

    private int GetBitmaskValueFromNeighbours(BitmaskTile[] neighbours)
    {
        // Weights by slot: slot 0 adds 1, slot 1 (filled as left by GetNeighbours) adds 2, slot 2
        // adds 4, slot 3 adds 8, top 16, bottom 32; e.g. slot 0 and top present give 17.
        BitmaskTile forwardTile = neighbours[0];
        BitmaskTile rightTile = neighbours[1];
        BitmaskTile leftTile = neighbours[2];
        BitmaskTile backTile = neighbours[3];
        BitmaskTile topTile = neighbours[4];
        BitmaskTile bottomTile = neighbours[5];

        int bitmaskValue = 0;
        if (forwardTile != null) bitmaskValue++;
        if (rightTile != null) bitmaskValue += 2;
        if (leftTile != null) bitmaskValue += 4;
        if (backTile != null) bitmaskValue += 8;
        if (topTile != null) bitmaskValue += 16;
        if (bottomTile != null) bitmaskValue += 32;
        return bitmaskValue;
    }

    private void AssignMeshesFromConnection(TileBitmaskConnection bitmaskConnection)
    {
        if (bitmaskConnection == null) return;
        // Without mesh filters the connection's rotation is not applied and OnMeshChange does not
        // fire.
        if (!meshFilters.ContainsItems())
        {
            return;
        }
        for (int i = 0; i < bitmaskConnection.meshes.Length; i++)
        {
            // Meshes beyond the filter count are ignored, and a null mesh leaves that filter's
            // current mesh in place.
            if(i >= 0 && i < this.meshFilters.Length)
                if (bitmaskConnection.meshes[i] != null && meshFilters[i] != null)
                    meshFilters[i].sharedMesh = bitmaskConnection.meshes[i];
        }

        if (rotationTransform != null)
            rotationTransform.localEulerAngles = bitmaskConnection.eulerRotation;
        if(OnMeshChange != null)
            OnMeshChange();
    }

    private bool HasVisionToBitmaskTile(BitmaskTile otherTile)
    {
        // The other tile's flag decides here, so a tile without raycast checks is always visible
        // from its neighbours.
        if(!otherTile.useRaycastNeighbourCheck)
            return true; //does not require raycast check;

        if (otherTile != null)
        {
            RaycastHit hit;
            Vector3 dir = otherTile.transform.position - transform.position;
            // The ray runs from this tile to the other over exactly their distance, on the block
            // mask and ignoring triggers; only the first hit is examined.
            if (Physics.Raycast(transform.position, dir, out hit, dir.magnitude, (int)LayerMasks.MASK_Block, QueryTriggerInteraction.Ignore))
            {
                // A hit on an object tagged acceptableCollisionTag (default "Untagged") does not
                // count as blocking.
                if (!hit.transform.tag.Equals(acceptableCollisionTag))
                    return false;
            }
            return true;
        }
        return false;
    }
}
