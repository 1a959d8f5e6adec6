using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Networked elevator. It moves transformToMove between floor teleport points and carries players
/// and dropped items along, with doors and display run on host and clients alike.
/// </summary>
public class Elevator : MonoBehaviour_ID_Network {
    [SerializeField] private Transform transformToMove = default;
    [SerializeField] private float timePerFloor = 1f;
    [SerializeField] private Animator insideDoor = default;
    [SerializeField] private ElevatorFloor[] floors = default;
    [SerializeField] private int currentFloorIndex = default;
    [SerializeField] private bool moving = false;
    [SerializeField] private StudioEventEmitterSustain emitter_running = default;
    [SerializeField] private FMODUnity.StudioEventEmitter emitter_doorOpen = default;
    [SerializeField] private FMODUnity.StudioEventEmitter emitter_doorClose = default;
    private ElevatorFloorDisplay[] floorDisplays = default;
    private Coroutine moveCoroutine;
    public int CurrentFloor {
        get { return currentFloorIndex; }
    }

    public int FloorCount {
        get {
            if (!floors.ContainsItems()) {
                return 0;
            }

            return floors.Length;
        }
    }

    private InteractableButton_Network_Forwarder buttonForwarder;

    private void OnEnable() {
        // floors[currentFloorIndex] must be a valid entry here, because OpenDoorAtCurrentFloor
        // does no range check.
        OpenDoorAtCurrentFloor(false);
        DisplayCurrentFloorNumber();

    }

    private void Awake() {
        InteractableButton_Networked[] buttons = GetComponentsInChildren<InteractableButton_Networked>(true);
        buttonForwarder = new InteractableButton_Network_Forwarder(buttons);
    }

    public void RestoreRGD(RGD_Elevator rgd) {
        if (rgd == null) {
            return;
        }

        // A negative floor, such as the -1 default set before deserializing, means nothing was
        // saved, so the elevator keeps its scene position.
        if (rgd.CurrentFloor >= 0) {
            // Close every door first, so the door at the previous floor is not left open after the
            // jump.
            CloseAllDoors(false);
            TeleportElevatorToFloor(rgd.CurrentFloor);
            OpenDoorAtCurrentFloor(false);
            DisplayCurrentFloorNumber();
        }
    }


    /// <summary>
    /// Moves the elevator when any button is pressed
    /// </summary>
    /// <param name="buttonIndex"></param>
    private bool ButtonPress(int buttonIndex) {
        // Host-specific
        if (Dravelin_Network.IsHost) {
            // Check if we're busy
            if (moveCoroutine != null) {
                return false;
            }

            // Check the floor state
            if (currentFloorIndex == buttonIndex) {
                return false;
            }

            // moving stays true through the final half-floor wait, after moveCoroutine has already
            // been cleared. This check is what blocks presses during that wait.
            if (moving) {
                return false;
            }

            if (!IsFloorIndexValid(buttonIndex)) {
                return false;
            }
        }
        else if (moveCoroutine != null) {
            // Clients skip validation and follow each press as received, restarting any move still
            // running so they track the host.
            StopCoroutine(moveCoroutine);
        }

        // instant is false here, so host and clients both wait timePerFloor per floor and stay in
        // step.
        moveCoroutine = StartCoroutine(MoveToFloorCoroutine(buttonIndex, false));
        return true;
    }

    private void CloseAllDoors(bool playSound) {
        // Shut all the doors. the doors are responsible for knowing and sending their current state, we don't care about that here
        if (floors.ContainsItems()) {
            foreach (ElevatorFloor floor in floors) {
                if (floor != null) {
                    floor.SetDoorState(false);
                }
            }
        }

        if (insideDoor != null) {
            insideDoor.SetBool("Open", false);
        }

        if (playSound) {
            emitter_doorClose?.PlaySafe();
        }
    }

    private IEnumerator MoveToFloorCoroutine(int floorIndex, bool instant) {
        // Both indices must be in range or this throws; only the host path range-checks
        // floorIndex.
        ElevatorFloor currentFloor = floors[currentFloorIndex];
        ElevatorFloor targetFloor = floors[floorIndex];

        // Animate the doors
        CloseAllDoors(true);

        // Setup
        moving = true;
        emitter_running?.Play();
        // Direction and step count come from displayFloorNumber, not from array order. For
        // example, display 1 to -2 is 3 steps downwards, showing 0, -1, -2.
        bool goingUpwards = targetFloor.displayFloorNumber > currentFloor.displayFloorNumber;
        int numberOfFloorsToMove = Mathf.Abs(targetFloor.displayFloorNumber - currentFloor.displayFloorNumber);

        // Animate the display
        for (int i = 0; i < numberOfFloorsToMove; i++) {
            // Host and Clients both have to wait to be in sync
            if (!instant) {
                yield return new WaitForSeconds(timePerFloor);
            }
            DisplayFloorNumber(currentFloor.displayFloorNumber + (i + 1) * (goingUpwards ? 1 : -1));
        }

        // Teleport before showing the final floor destination
        TeleportPlayersToFloor(currentFloorIndex, floorIndex);
        TeleportItemsToFloor(currentFloorIndex, floorIndex);
        TeleportElevatorToFloor(floorIndex);

        // Done short-circuiting both host and client
        moveCoroutine = null;

        // Host and Clients both have to wait to be in sync
        if (!instant) {
            yield return new WaitForSeconds(timePerFloor / 2f);
        }
        OpenDoorAtCurrentFloor(true);
        moving = false;
        emitter_running?.Stop();
    }

    private Vector3 GetLocalFloorPosition(int floorIndex) {
        // The result is local to this transform. It matches transformToMove.localPosition only
        // when transformToMove is a direct child.
        return transform.InverseTransformPoint(GetWorldFloorPosition(floorIndex));
    }

    private Vector3 GetWorldFloorPosition(int floorIndex) {
        if (IsFloorIndexValid(floorIndex)) {
            return floors[floorIndex].teleportPoint.position;
        }

        // An invalid index yields Vector3.zero rather than throwing.
        return Vector3.zero;
    }

    private bool IsFloorIndexValid(int floorIndex) {
        if (floors == null) {
            return false;
        }

        return floorIndex >= 0 && floorIndex < floors.Length;
    }

    private void DisplayCurrentFloorNumber() {
        // Validation
        if (!IsFloorIndexValid(currentFloorIndex)) {
            return;
        }

        // Get display at index
        ElevatorFloor floor = floors[currentFloorIndex];

        // Validation
        if (floor == null) {
            return;
        }

        // Set floor number
        DisplayFloorNumber(floor.displayFloorNumber);
    }

    private void DisplayFloorNumber(int displayNumber) {
        // Lazy GetComponents, we might get them when deactivated so it will not be in Awake
        if (floorDisplays == null) {
            // Get all displays in our prefab
            floorDisplays = GetComponentsInChildren<ElevatorFloorDisplay>(true);
        }

        // Update all
        foreach (ElevatorFloorDisplay display in floorDisplays) {
            if (display != null) {
                display.SetFloorIndex(displayNumber);
            }
        }
    }

    private void TeleportElevatorToFloor(int floorIndex) {
        // Teleport only relative to the elevator
        Vector3 localFloorPos = GetLocalFloorPosition(floorIndex);

        // tELEPORT!
        transformToMove.localPosition = localFloorPos;

        // Set this current floor
        currentFloorIndex = floorIndex;
    }

    private void TeleportPlayersToFloor(int startFloorIndex, int endFloorIndex) {
        // Get the offset position to the new floor
        Vector3 startFloorPos = GetWorldFloorPosition(startFloorIndex);
        Vector3 endFloorPos = GetWorldFloorPosition(endFloorIndex);
        // Offset between the two teleport points. For example, a start of (0,10,0) and an end of
        // (0,-5,0) give (0,-15,0), which is added to each carried player.
        Vector3 moveOffset = (endFloorPos - startFloorPos);

        // Make it such that we do not teleport twice
        List<Network_Player> teleportedPlayers = new List<Network_Player>();

        // Teleport any players that are within our start floor so that we may arrive at our destination simultaneously
        // this is not a child of the elevator since we do not know when the player will leave the elevator after the elevator's first move to its destination
        Collider[] overlapColiders = floors[startFloorIndex].gizmoBox.GetOverlaps(true, LayerMasks.MASK_Players);

        foreach (Collider collider in overlapColiders) {
            Network_Player player = collider.GetComponentInParent<Network_Player>();
            if (player != null) {
                if (!teleportedPlayers.Contains(player)) {
                    // Only unparented players are shifted; a player parented to something else is
                    // left to follow that parent.
                    if (player.transform.parent == null) {
                        player.transform.position += moveOffset;
                        player.PersonController.SetNetworkPosition(player.transform.position);
                        teleportedPlayers.Add(player);
                    }
                }
            }
        }
    }

    private void TeleportItemsToFloor(int startFloorIndex, int endFloorIndex) {
        // Get the offset position to the new floor
        Vector3 startFloorPos = GetWorldFloorPosition(startFloorIndex);
        Vector3 endFloorPos = GetWorldFloorPosition(endFloorIndex);
        Vector3 moveOffset = (endFloorPos - startFloorPos);
        Debug.DrawRay(startFloorPos, moveOffset, Color.magenta, 20);

        // Teleport any inventory that might have been dropped on the elevator
        Collider[] overlapColiders = floors[startFloorIndex].gizmoBox.GetOverlaps(true, LayerMasks.MASK_DroppedItem);

        foreach (Collider collider in overlapColiders) {
            // Only colliders with a YieldHandler on the same object are moved, so an item whose
            // collider sits on a child stays behind.
            YieldHandler item = collider.GetComponent<YieldHandler>();
            if (item != null) {
                item.transform.position += moveOffset;
            }
        }
    }

    private void OpenDoorAtCurrentFloor(bool playSound) {
        // Assumes CurrentFloor is a valid index; there is no range check here.
        floors[CurrentFloor].SetDoorState(true);

        if(insideDoor != null) {
            insideDoor.SetBool("Open", true);
        }
        if (playSound) {
            emitter_doorOpen?.PlaySafe();
        }

    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID) {
        switch (msg.Type) {
            case Messages.InteractableButtonPress:
            Message_InteractableButtonPress pressMsg = msg as Message_InteractableButtonPress;
                buttonForwarder.HandleMessage(pressMsg);

                // Only presses still marked successful reach ButtonPress, and its result
                // overwrites success.
                if (pressMsg.success) {
                    pressMsg.success = ButtonPress(pressMsg.buttonIndex);
                }
                return true;
        }

        return base.Deserialize(msg, remoteID);
    }
}
