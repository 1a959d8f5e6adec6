/*
 * Each button press arrives as a network message, is checked on the host, and is then appended to
 * the keypad's displayed text, which doubles as the typed code. Once the text is as long as the
 * correct code it is compared with it. A success or failure sound plays, a timed feedback term and
 * color replace the text, and a match raises OnCodeComplete. The host refuses presses while
 * feedback shows. When feedback ends, the text is cleared for the next attempt.
 */
using FMODUnity;
using Steamworks;
using System;
using System.Collections;
using UnityEngine;

public class Keypad : MonoBehaviour_ID_Network {
    public Action OnCodeComplete = null;
    [SerializeField] private string correctString = string.Empty;
    [SerializeField] protected TMPro.TextMeshPro codeTextMesh = null;
    [SerializeField] private float displayFeedbackTime = 1f;
    /// <summary>
    /// Awake replaces this inspector value with the text mesh's own starting color. That color is
    /// restored after feedback.
    /// </summary>
    [SerializeField] protected Color normalColor = Color.white;
    [SerializeField] protected Color successColor = Color.white;
    [SerializeField] protected Color errorColor = Color.white;
    [SerializeField] protected string successTerm = string.Empty;
    [SerializeField] protected string errorTerm = string.Empty;
    [SerializeField] protected GameObject sucessLamp = null;
    [SerializeField] protected GameObject failureLamp = null;
    /// <summary>
    /// Optional map from a button index to the text that button types.
    /// </summary>
    [SerializeField] private string[] buttonIndexToString = null;
    [EventRef, SerializeField] private string eventRef_success = string.Empty;
    [EventRef, SerializeField] private string eventRef_failure = string.Empty;
    protected bool canInteractWithKeyPad = true;
    private Dravelin_Network network;

    private InteractableButton_Network_Forwarder buttonForwarder;

    //What the player has typed in.
    public string CurrentCode {
        // This reads the live text, so during feedback it returns the success or error term rather
        // than the typed characters.
        get { return codeTextMesh.text; }
    }

    protected Coroutine displayFeedbackRoutine = null;
    protected bool displayingFeedback = false;

    protected virtual void Awake() {
        normalColor = codeTextMesh.color;
        codeTextMesh.text = string.Empty;

        InteractableButton_Networked[] buttons = GetComponentsInChildren<InteractableButton_Networked>(true);
        buttonForwarder = new InteractableButton_Network_Forwarder(buttons);
    }

    protected virtual void Start() {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    public void SetCode(string code) {
        codeTextMesh.text = code;

        // Comparison happens only once the text reaches the correct length. With a four-character
        // code, three presses do nothing and the fourth decides. Longer text, such as a restored
        // code, never equals the correct code and so fails.
        if (codeTextMesh.text.Length >= correctString.Length) {
            bool success = IsKeypadCodeComplete(codeTextMesh.text);

            if (success) {
                RuntimeManager.PlayOneShotSafe(eventRef_success, transform.position);
            } else {
                RuntimeManager.PlayOneShotSafe(eventRef_failure, transform.position);
            }

            StartDisplayingFeedback(success);
            if (success) {
                // StartDisplayingFeedback has already run the coroutine up to its first wait.
                // Handlers therefore see the success term in CurrentCode, not the code.
                OnCodeComplete?.Invoke();
            }
        }
    }

    /// <summary>
    /// Output the string of the button pressed to the code text mesh
    /// </summary>
    /// <param name="buttonIndex"></param>
    private bool ButtonPress(int buttonIndex) {
        // Host-specific
        if (Dravelin_Network.IsHost) {
            // Check the state of the keypad
            if (buttonIndex < 0) {
                // A rejected press returns false, and Deserialize writes that back into the
                // message's success flag.
                return false;
            }

            // Display
            if (displayingFeedback) {
                // Presses during the feedback window are dropped, so nothing is appended to the
                // displayed term.
                return false;
            }

            if (!canInteractWithKeyPad) {
                return false;
            }
        }

        // Set the code to display
        string buttonString = GetStringFromButtonIndex(buttonIndex);
        // Clients skip the host checks above and append unconditionally.
        SetCode(CurrentCode + buttonString);
        return true;
    }

    private bool IsKeypadCodeComplete(string currentCode) {
        return currentCode == correctString;
    }

    /// <summary>
    /// Display the format for good or bad. This is kept relatively more simple for simpler extension.
    /// This function is only for the UI, no logic lies in it, only display
    /// </summary>
    /// <param name="codeComplete"></param>
    private void StartDisplayingFeedback(bool codeComplete) {
        // Stopping the earlier routine keeps two timers from clearing the text at different
        // moments.
        if (displayFeedbackRoutine != null) {
            StopCoroutine(displayFeedbackRoutine);
        }

        displayFeedbackRoutine = StartCoroutine(DisplayFeedback(codeComplete));
    }

    /// <summary>
    /// Handle the feedback display of terms and colors
    /// </summary>
    /// <param name="codeComplete"></param>
    /// <returns></returns>
    private IEnumerator DisplayFeedback(bool codeComplete) {
        // Retrieve term and fallback
        string term = Helper.GetTerm(codeComplete ? successTerm : errorTerm);
        if (string.IsNullOrEmpty(term)) {
            // If the lookup returns nothing, the raw term key is shown instead.
            term = (codeComplete ? successTerm : errorTerm);
        }

        // Display feedback
        displayingFeedback = true;
        codeTextMesh.text = term;
        codeTextMesh.color = (codeComplete ? successColor : errorColor);

        // Lamps are switched only on success. An error leaves them as they were, and the reset
        // below does not touch them.
        if (codeComplete) {
            if (sucessLamp != null) {
                sucessLamp.SetActiveSafe(true);
            }

            if (failureLamp != null) {
                failureLamp.SetActiveSafe(false);
            }
        }

        // Wait
        yield return new WaitForSeconds(displayFeedbackTime);

        // Reset
        codeTextMesh.text = string.Empty;
        codeTextMesh.color = normalColor;
        displayingFeedback = false;
    }

    private string GetStringFromButtonIndex(int buttonIndex) {
        if (buttonIndexToString == null) {
            // With no map, or with an index outside its range, the index's digits are typed. For
            // example, index 7 with a five-entry map types "7".
            return buttonIndex.ToString();
        }

        if (buttonIndex < 0 || buttonIndex >= buttonIndexToString.Length) {
            return buttonIndex.ToString();
        }

        return buttonIndexToString[buttonIndex];
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID) {
        switch (msg.Type) {
            case Messages.InteractableButtonPress:
                Message_InteractableButtonPress pressMsg = msg as Message_InteractableButtonPress;
                // The forwarder sees the message first. The press is applied only if success is
                // still true, and its outcome then replaces the flag.
                buttonForwarder.HandleMessage(pressMsg);

                if (pressMsg.success) {
                    pressMsg.success = ButtonPress(pressMsg.buttonIndex);
                }
                // The press message is reported as handled whatever the outcome.
                return true;
        } return base.Deserialize(msg, remoteID);
    }
}
