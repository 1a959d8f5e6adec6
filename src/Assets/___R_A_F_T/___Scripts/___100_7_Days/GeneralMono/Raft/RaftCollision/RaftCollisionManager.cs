/*
 * On the host, mirrors the raft's walkable blocks as snapped local grid positions and covers them
 * with pooled BoxColliders: one box per run of adjacent occupied cells along local z, for each
 * 1.5-unit column along x and each floor level 1.21 units apart. RaftBounds add and remove events
 * update the position list and rebuild only the affected column, while UpdateGrid rebuilds every
 * column from the list. The rigidbody has its x and z tilt blocked, and its height follows the
 * buoyancy centre on the host, when forceSetY is set, or in the menu scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generates 2D Boxcollider grids for large sizes for better physical behaviour
/// </summary>
public class RaftCollisionManager : MonoBehaviour
{
    public bool forceSetY;
    [SerializeField] private string colliderPoolName = string.Empty;
    [SerializeField] private float foundationSizeY = 0.5f;
    [SerializeField] private float floorSizeY = 0.1f;

    /// <summary>
    /// Snapped local positions of walkable blocks; lookups match within 0.05 units.
    /// </summary>
    private List<Vector3> blocks = new List<Vector3>();
    /// <summary>
    /// Boxes currently placed, searched by GetColliderFromPos to find the ones in a column.
    /// </summary>
    private List<BoxCollider> currentColldiers = new List<BoxCollider>();

    [SerializeField] private Rigidbody body;
    [SerializeField] private Buoyancy buoyancy;

    [SerializeField] private RaftBounds raftBounds;
    [SerializeField] private Transform blockParent;
    private PoolManager poolManager;
    private Dravelin_Network network;


    private void Awake()
    {
        // Registers this instance globally so other code can reach it through ComponentManager.
        ComponentManager<RaftCollisionManager>.Value = this;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        poolManager = ComponentManager<PoolManager>.Value;

        // subscribe to events
        if (network != null && Dravelin_Network.IsHost && raftBounds != null)
        {
            raftBounds.OnAddWalkableBlock += OnAddWalkableBlock;
            raftBounds.OnRemoveWalkableBlocks += OnRemoveWalkableBlock;
        }

        body.freezeRotation = true;
        // Tilt about X and Z is blocked here; FixBodyRotation also resets any tilt that still
        // appears.
        body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }

    private void Update()
    {
        if (Dravelin_Network.InMenuScene)
        {
            SetYPosition();
        }
        else if (network != null && Dravelin_Network.IsHost || forceSetY)
        {
            if (buoyancy.active)
            {
                SetYPosition();
            }
        }
    }

    private void FixedUpdate()
    {
        FixBodyRotation();
    }

    public void FixBodyRotation()
    {
        if (Dravelin_Network.IsHost)
        {
            Vector3 eulerAngles = body.rotation.eulerAngles;
            // eulerAngles lie in 0 to 360, so a small negative tilt reads as about 359.9, which
            // exceeds 0.2 and is also reset.
            if (Mathf.Abs(eulerAngles.x) > 0.2f || Mathf.Abs(eulerAngles.z) > 0.2f)
            {
                // Keeps only the yaw, dropping pitch and roll.
                body.rotation = Quaternion.Euler(0f, eulerAngles.y, 0f);
            }
        }
    }

    private void OnDestroy()
    {
        // unsubscribe events
        if (network != null && Dravelin_Network.IsHost && raftBounds != null)
        {
            raftBounds.OnAddWalkableBlock -= OnAddWalkableBlock;
            raftBounds.OnRemoveWalkableBlocks -= OnRemoveWalkableBlock;
        }
    }

    private void OnLoadComplete()
    {
        UpdateGrid();
    }

    public void Initialize()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        // Rebuilds from whatever positions are already in blocks.
        UpdateGrid();
    }

    private void UpdateGrid()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        // clear old grid
        int childCount = transform.childCount;
        // Uses child 0 on every pass with the count taken before the loop, so each ReturnObject
        // call is expected to detach that child from this transform.
        for (int i = 0; i < childCount; i++)
        {
            PoolManager.ReturnObject(transform.GetChild(0).gameObject);
        }


        GameModeValue.RaftSpecificVariables raftSpecificVariables = GameModeValueManager.GetCurrentGameModeValue().raftSpecificVariables;
        // When the game mode disables raft collision, the old grid is already gone and nothing new
        // is built.
        if(!raftSpecificVariables.handleRaftCollision)
        {
            return;
        }

        currentColldiers.Clear();

        // fetch lower left corner of the grid in block space coordinates
        var blockSpaceCoord = raftBounds.BottomLeft;
        // Moves the corner into blockParent's local space, where block positions are stored, and
        // drops it to floor level.
        blockSpaceCoord = blockParent.InverseTransformPoint(blockSpaceCoord);
        blockSpaceCoord.y = 0f;

        // move so the edge is on the edge
        blockSpaceCoord += Vector3.forward * 0.75f + Vector3.right * 0.75f;

        // The corner is first moved 0.75 inward to the centre of the first cell; a width of 7.2
        // gives CeilToInt 8, then 8 / 1.5 = 5.33, cast to 5 columns.
        int widthCount = (int)(Mathf.CeilToInt(raftBounds.Width) / 1.5f);
        int lengthCount = (int)(Mathf.CeilToInt(raftBounds.Length) / 1.5f);

        // do each floor
        int floorCount = BlockCreator.FloorCount + 1;
        // FloorCount + 1 includes the ground floor; capped at 10 levels.
        if (floorCount > 10) // limit for optimization reasons
        {
            floorCount = 10;
        }
        // Each floor restarts at the same x, scanning widthCount columns 1.5 apart.
        for (int i = 0; i < floorCount; i++)
        {
            // fetch lower left corner for the floor
            var floorLowerLeft = blockSpaceCoord;

            // do each widthCount
            for (int j = 0; j < widthCount; j++)
            {
                // One call handles a whole column, scanning along z inside it.
                GenerateColliderAbove(floorLowerLeft, lengthCount, i);
                floorLowerLeft += Vector3.right * 1.5f;
            }

            // GenerateColliderAbove sets y from the floor index itself, matching this 1.21 step.
            blockSpaceCoord += Vector3.up * 1.21f;
        }
    }

    /// <summary>
    /// Returns every box in the column matching the position's snapped x and y, then rescans that
    /// column from the raft's near z edge.
    /// </summary>
    private void UpdateBoxLineFromBuildPos(Vector3 localBuildPos)
    {
        // get the colliders
        var colliders = GetColliderFromPos(localBuildPos);
        if (colliders != null)
        {
            foreach (var item in colliders)
            {
                // Dropped from tracking before going back to the pool, so later searches skip it.
                currentColldiers.Remove(item);
                PoolManager.ReturnObject(item.gameObject);
            }
        }

        var floorLowerLeft = raftBounds.BottomLeft;
        floorLowerLeft = blockParent.InverseTransformPoint(floorLowerLeft);
        // x comes from the changed block, z from the bounds corner plus half a cell, then the
        // whole point is snapped to the build grid.
        floorLowerLeft.x = localBuildPos.x;
        floorLowerLeft.y = 0;

        // 0.75 offset for first values
        floorLowerLeft.z += 0.75f;
        BlockCreator.SnapBuildPosition(ref floorLowerLeft);

        int lengthCount = (int)(Mathf.CeilToInt(raftBounds.Length) / 1.5f);
        // Floor index from height: y 2.42 gives 2; y 0 gives the foundation level, which uses
        // foundationSizeY.
        int yFloorLevel = Mathf.RoundToInt(localBuildPos.y / 1.21f);

        GenerateColliderAbove(floorLowerLeft, lengthCount, yFloorLevel);
    }

    private void SetYPosition()
    {
        Vector3 newPos = body.position;

        // set height
        newPos.y = buoyancy.CenterPointY;
        // Only y changes; x and z are kept from the body's current position.
        body.MovePosition(newPos);
    }

    private bool ContainsGridPos(Vector3 pos)
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            // 0.05 tolerance absorbs small float differences between snapped positions.
            if (Vector3.Distance(blocks[i], pos) <= 0.05f)
            {
                return true;
            }
        }

        return false;
    }

    private bool RemoveGridPos(Vector3 pos)
    {
        bool posFound = false;
        for (int i = 0; i < blocks.Count; i++)
        {
            if (Vector3.Distance(blocks[i], pos) <= 0.05f)
            {
                // Removes every match; stepping i back keeps the entry shifted into this index
                // from being skipped.
                blocks.RemoveAt(i);
                i--;

                posFound = true;
            }
        }

        return posFound;
    }

    // generates a BoxCollider on a specific floor
    private void GenerateColliderAbove(Vector3 startPosition, int lengthCount, int floor)
    {
        // Counts adjacent occupied cells along +z; when an empty cell ends a run, one box is built
        // for that run.
        int counter = 0;
        startPosition.y = floor * 1.21f;
        Vector3 currentPos = startPosition;
        // Placeholder until the first occupied cell of a run is seen.
        Vector3 firstPosition = Vector3.positiveInfinity;

        // loop over all block positions, starting from startPosition
        for (int j = 0; j < lengthCount + 1; j++)
        {
            // Scans lengthCount + 1 cells, one past the length, so a run touching the far edge can
            // still be closed by an empty cell.
            if (ContainsGridPos(currentPos))
            {
                counter++;
                if (counter == 1) //remember first position
                {
                    firstPosition = currentPos;
                }
            }
            // if we are out of our valid area, generate colliders
            else if (counter >= 1)
            {
                // get the box gameobject (and return when done)
                GameObject boxObj = poolManager.GetObject(colliderPoolName);
                BoxCollider box = boxObj.GetComponent<BoxCollider>();

                // manipulate size and pos
                float sizeY = floor == 0 ? foundationSizeY : floorSizeY;
                // A run of 3 cells starting at z 0.75 gives sizeZ 4.5 and a centre at z 0.75 +
                // (2.25 - 0.75) = 2.25, spanning 0 to 4.5, because firstPosition is a cell centre
                // half a cell in.
                float sizeZ = counter * 1.5f;
                var center = firstPosition + Vector3.forward * (sizeZ / 2f - 0.75f);

                box.size = new Vector3(1.5f, sizeY, sizeZ);
                // Shifted down by half its height so the box's top face sits at the floor level.
                box.center = new Vector3(0f, -sizeY / 2, 0f);

                boxObj.transform.SetParent(transform);
                boxObj.transform.localPosition = center;
                boxObj.transform.localEulerAngles = Vector3.zero;

                boxObj.SetActive(true);
                currentColldiers.Add(box);

                // Run closed; the next occupied cell starts a new one.
                counter = 0;
            }
            else
            {
                // Empty cell with no open run; nothing to build.
                counter = 0;
            }

            // change current position
            currentPos += Vector3.forward * 1.5f;
        }
    }

    /// <summary>
    /// Returns null rather than an empty list when nothing matches; callers check for null.
    /// </summary>
    private List<BoxCollider> GetColliderFromPos(Vector3 localPos)
    {
        List<BoxCollider> lineColliders = null;

        foreach (var box in currentColldiers)
        {
            Vector3 buildPos = box.transform.localPosition;
            BlockCreator.SnapBuildPosition(ref buildPos);

            // Exact float comparison after snapping both sides to the build grid.
            if (buildPos.x == localPos.x && buildPos.y == localPos.y)
            {
                if (lineColliders == null)
                {
                    lineColliders = new List<BoxCollider>();
                }

                lineColliders.Add(box);
            }
        }

        return lineColliders;
    }

    /// <summary>
    /// Event called when raft walkables are added
    /// </summary>
    private void OnAddWalkableBlock(Block block, bool replicating)
    {
        if (block == null)
        {
            return;
        }

        // get position of walkable
        Vector3 pos = block.transform.localPosition;
        BlockCreator.SnapBuildPosition(ref pos);

        // remember the new pos
        if (!ContainsGridPos(pos))
        {
            // During replication or game loading only the list is updated and no collider is built
            // here for the block.
            blocks.Add(pos);

            // update the grid and fix
            if (!replicating && !SaveAndLoad.IsGameLoading)
            {
                UpdateBoxLineFromBuildPos(pos);
            }
        }
    }

    /// <summary>
    /// Event called when raft walkables are removed
    /// </summary>
    private void OnRemoveWalkableBlock(List<Block> removedWalkables, bool replicating)
    {
        if (removedWalkables == null)
        {
            return;
        }

        // remove walkables
        bool needUpdate = false;
        List<Vector3> changedPositions = new List<Vector3>();
        for (int i = 0; i < removedWalkables.Count; i++)
        {
            Vector3 pos = removedWalkables[i].transform.localPosition;
            BlockCreator.SnapBuildPosition(ref pos);

            // Only positions that were actually tracked count as changes.
            if (RemoveGridPos(pos))
            {
                changedPositions.Add(pos);
                needUpdate = true;
            }
        }

        // update the grid and fix
        if (needUpdate && !replicating)
        {
            // Unlike adding, removal also rebuilds while the game is loading; only replication
            // skips it.
            for (int i = 0; i < changedPositions.Count; i++)
            {
                UpdateBoxLineFromBuildPos(changedPositions[i]);
            }
        }
    }

    /// <summary>
    /// Returns the live list, so callers that modify it change the tracked grid.
    /// </summary>
    public List<Vector3> GetBlockPositions()
    {
        return blocks;
    }
}
