/*
 * Picks which prebuilt raft the main menu shows. On Start it either applies the raft whose creator
 * name matches the forced name, or hides all rafts and applies a random one from the additional
 * list. It falls back to the original raft when the pick is null or incomplete. Applying a raft
 * activates it, moves the two chairs onto its chair points, refills the raft bounds from its
 * walkable blocks, and shows or hides the built-by credit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MainMenuRaft
{
    /// <summary>
    /// Who made this raft
    /// </summary>
    public string creatorName;

    public GameObject raftParent;
    public List<Block> walkableBlocks = new List<Block>();

    public Transform maleChairTransform;
    public Transform femaleChairTransform;

    /// <summary>
    /// Rebuilds the walkable list from every Block child, inactive ones included, so it can be
    /// filled while the raft is hidden.
    /// </summary>
    public void FindBlocks()
    {
        walkableBlocks.Clear();

        Block[] blocks = raftParent.GetComponentsInChildren<Block>(true);
        foreach(Block block in blocks)
        {
            if(block != null && block.IsWalkable())
            {
                walkableBlocks.Add(block);
            }
        }
    }

    /// <summary>
    /// Only the parent and both chair points are required by ApplyMenuRaft; the creator name and
    /// walkable blocks may be empty.
    /// </summary>
    public bool IsValid()
    {
        return raftParent != null
                && maleChairTransform != null
                && femaleChairTransform != null;
    }
}

public class RandomizeMainMenuRaft : MonoBehaviour
{
    [SerializeField] private bool forceASpecificRaft;
    [SerializeField] private string specificRaftCreator;

    [SerializeField] private Text builtByText;

    [SerializeField] private RaftBounds bounds;

    [SerializeField] private Transform maleChair;
    [SerializeField] private Transform femaleChair;

    [SerializeField] private MainMenuRaft originalRaft;
    [SerializeField] private MainMenuRaft[] additionalRafts;

    private void Start()
    {
        if(forceASpecificRaft)
        {
            MainMenuRaft forcedRaft = GetMainMenuRaftFromCreatorName(specificRaftCreator);
            // When no additional raft has that creator, the original raft is used; this path does
            // not call TurnOfAllRafts, so rafts keep whatever active state the scene gives them.
            ApplyMenuRaft(forcedRaft == null ? originalRaft : forcedRaft);
        }
        else
        {
            RandomizeMenuRaft();
        }
    }

    private MainMenuRaft GetMainMenuRaftFromCreatorName(string creatorName)
    {
        foreach(MainMenuRaft raft in additionalRafts)
        {
            if(raft != null && raft.creatorName == creatorName)
            {
                return raft;
            }
        }

        return null;
    }

    private void RandomizeMenuRaft()
    {
        if (!Application.isPlaying) return;
        
        TurnOfAllRafts();

        bool raftSet = false;

        if (additionalRafts.ContainsItems())
        {
            // The int overload of Random.Range excludes the upper bound, so with 4 rafts the index
            // is 0 to 3; a null or invalid pick returns false and triggers the fallback below.
            int index = Random.Range(0, additionalRafts.Length);
            raftSet = ApplyMenuRaft(additionalRafts[index]);
        }

        //Default to original raft if all rafts are null or none other were found
        if (!raftSet)
        {
            ApplyMenuRaft(originalRaft);
        }
    }

    private bool ApplyMenuRaft(MainMenuRaft raft)
    {
        if(raft != null && raft.IsValid())
        {
            raft.raftParent.SetActiveSafe(true);

            maleChair.SetParentSafe(raft.maleChairTransform);
            // Zeroes both local position and rotation so each chair sits exactly on the raft's
            // chair point.
            maleChair.localPosition = maleChair.localEulerAngles = Vector3.zero;

            femaleChair.SetParentSafe(raft.femaleChairTransform);
            femaleChair.localPosition = femaleChair.localEulerAngles = Vector3.zero;

            UpdateBounds(raft);

            if (!string.IsNullOrEmpty(raft.creatorName))
            {
                // The name goes into LocalizationParameters before Menu/RaftBuiltBy is fetched, so
                // any use of it by the term sees this raft's creator.
                LocalizationParameters.mainMenuRaftBuiltByName = raft.creatorName;

                builtByText.gameObject.SetActiveSafe(true);
                builtByText.text = Helper.GetTerm("Menu/RaftBuiltBy");
            }
            else
            {
                builtByText.gameObject.SetActiveSafe(false);
            }

            return true;
        }

        return false;
    }

    private void UpdateBounds(MainMenuRaft raft)
    {
        if(bounds != null)
        {
            bounds.ClearWalkableBlocks();
            foreach (Block block in raft.walkableBlocks)
            {
                if(block != null)
                {
                    // Per-block bound updates are suppressed, and a single UpdateBounds runs after
                    // the loop.
                    bounds.AddWalkableBlock(block, replicating: false, updateBounds: false);
                }
            }
            bounds.UpdateBounds();
        }
    }

    private void TurnOfAllRafts()
    {
        originalRaft.raftParent.SetActiveSafe(false);
        if (additionalRafts.ContainsItems())
        {
            foreach (MainMenuRaft raft in additionalRafts)
            {
                if(raft != null && raft.raftParent != null)
                {
                    raft.raftParent.SetActiveSafe(false);
                }
            }
        }
    }
}
