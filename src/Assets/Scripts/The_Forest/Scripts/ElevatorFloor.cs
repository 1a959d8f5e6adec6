/*
 * Holds what an elevator reads for each floor: a teleport point, an overlap box and a displayed
 * number. It also drives this floor's door Open flag.
 */
using UnityEngine;

public class ElevatorFloor : MonoBehaviour {
    public Transform teleportPoint = default;
    public GizmoBox gizmoBox = default;
    public int displayFloorNumber = default;
    [SerializeField] private Animator doorAnimator = default;

    public void SetDoorState(bool state) {
        if (doorAnimator != null) {
            doorAnimator.SetBool("Open", state);
        }
    }
}
