/*
 * The board counts as complete once every tool slot is at its highest state. Completion sets the
 * animator's ToolsPlaced flag, enables the hidden note's collider and swaps the shimmering board
 * for the plain one. The state is recomputed on wake and on enable. It is also recomputed after a
 * save load on the host or a late world receive on clients, and after every slot interaction.
 */
using FMODUnity;
using UnityEngine;

public class BrunosToolBoard : MonoBehaviour {
    [SerializeField] private QuestInteractable[] toolslots;
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject toolboardNoShimmer;
    [SerializeField] private GameObject toolboardShimmer;
    [EventRef]
    public string eventRef_toolboardFall_sound;
    private bool toolboardComplete = false;
    public Collider hiddenNoteCollider;

    private void Awake() {
        for (int i = 0; i < toolslots.Length; i++) {
            toolslots[i].OnInteract += OnToolSlotInteract;
        }

        // Setup the initial board state, especiallty the animations
        if (Dravelin_Network.IsHost) {
            SaveAndLoad.LoadComplete += UpdateBoardState;
        } else {
            Dravelin_Network.OnWorldReceivedLate += UpdateBoardState;
        }

        // The state is also applied at once here, without waiting for either event.
        UpdateBoardState();
    }

    private void OnDestroy() {
        SaveAndLoad.LoadComplete -= UpdateBoardState;
        Dravelin_Network.OnWorldReceivedLate -= UpdateBoardState;
    }

    private void OnEnable() {
        UpdateBoardState();
    }

    private void OnToolSlotInteract(int objectStateIndex, bool atStart, Network_Player player, bool success) {
        UpdateBoardState();

        // Interactions flagged atStart only refresh the state. Any later interaction made while
        // the board is complete unlocks the achievement and plays the fall sound.
        if (toolboardComplete && !atStart) {
            AchievementHandler.UnlockAchievement(AchievementType.ach_brunosToolboard);
            PlayToolBoardFall();
        }
    }

    public void PlayToolBoardFall() {
        RuntimeManager.PlayOneShotSafe(eventRef_toolboardFall_sound, transform.position);
    }

    private void UpdateBoardState() {
        if (AllToolsPlaced()) {
            // Nothing here sets this back to false, so the board stays complete once it gets
            // there.
            toolboardComplete = true;

            // Update animator
            animator.SetBool("ToolsPlaced", toolboardComplete);
        }

        hiddenNoteCollider.enabled = toolboardComplete;

        toolboardShimmer.SetActiveSafe(!toolboardComplete);
        toolboardNoShimmer.SetActiveSafe(toolboardComplete);
    }

    private bool AllToolsPlaced() {
        foreach (QuestInteractable toolSlot in toolslots) {
            // A slot counts as placed only at its maximum state index. An empty slot array counts
            // as all placed.
            if (!toolSlot.IsAtMaxStateIndex) {
                return false;
            }
        }

        return true;
    }
}
