/*
 * On the host only, a correct code on the connected keypad is passed on to the quest event as a
 * networked interaction.
 */
using UnityEngine;

public class KeypadCompleteInteractQuest : MonoBehaviour {
    [SerializeField] private Keypad connectedKeypad = null;
    [SerializeField] private QuestEventBase questEventBase = null;

    private void Start() {
        if (Dravelin_Network.IsHost) {
            connectedKeypad.OnCodeComplete += OnKeypadComplete;
        }
    }

    private void OnDestroy() {
        // This checks the same host flag as Start, so it only removes a handler that was actually
        // added.
        if (Dravelin_Network.IsHost) {
            connectedKeypad.OnCodeComplete -= OnKeypadComplete;
        }
    }

    private void OnKeypadComplete() {
        questEventBase.SendOnInteractNetwork(null, true);
    }
}
