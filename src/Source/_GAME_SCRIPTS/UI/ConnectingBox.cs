/*
 * Status dialog for joining a networked game. Each time it is shown, it resets to a
 * "Connecting..." message with only Cancel available. An optional countdown coroutine updates that
 * message and cancels the attempt when time runs out. The static OnJoinResult event ends the wait
 * with a localized outcome and an OK button. Because the result handler stops all coroutines, a
 * result that arrives first stops the countdown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class ConnectingBox : MonoBehaviour
{
    public GameObject button_ok;
    public GameObject button_cancel;
    public Text connectingText;

    [SerializeField] private JoinGameBox joinGameBox;
    private Dravelin_Network network;

    private void OnEnable()
    {
        // Set the connectingText/button_Ok/button_Cancel when we show this UI window
        connectingText.text = $"{Helper.GetTerm("Menu/Connecting")}...";
        button_cancel.SetActive(true);
        button_ok.SetActive(false);
    }

    void Awake()
    {
        // Subscribing in Awake rather than OnEnable means results are received even while the box
        // is hidden; OnDestroy removes the handler.
        Dravelin_Network.OnJoinResult += OnJoinResult;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    private void OnDestroy()
    {
        Dravelin_Network.OnJoinResult -= OnJoinResult;
    }

    public void OnJoinResult(CSteamID remoteID, InitiateResult result)
    {
        // Unity's overloaded equality makes this true for a destroyed component that the static
        // event still references, and then only a log is written.
        if (this == null)
        {
            Debug.Log("CONNECTIN BOX IS NULL, ABORTING JOIN RESULT");
        }
        else
        {
            // Stopping the countdown keeps it from later overwriting the result text or cancelling
            // the connection.
            StopAllCoroutines();
            button_cancel.SetActive(false);
            button_ok.SetActive(true);
            // A result not listed here leaves the previous text in place but still swaps Cancel
            // for OK.
            switch (result)
            {
                case InitiateResult.Fail_AllowNoFriends:
                    connectingText.text = Helper.GetTerm("Menu/NoFriends");
                    break;
                case InitiateResult.Fail:
                    connectingText.text = Helper.GetTerm("Menu/ConnectFail");
                    break;
                case InitiateResult.Fail_MissmatchAppBuildID:
                    connectingText.text = Helper.GetTerm("Menu/ConnectFail_MissmatchID");
                    break;
                case InitiateResult.Fail_WrongPassword:
                    connectingText.text = Helper.GetTerm("Menu/ConnectFail_Password");
                    break;
                case InitiateResult.Fail_NotFriendWithHost:
                    connectingText.text = Helper.GetTerm("Menu/ConnectFail_NotFriendWithHost");
                    break;
            }
            if (joinGameBox != null)
            {
                joinGameBox.Button_Refresh();
            }
        }
    }


    public void StartConnectTimeoutTimer()
    {
        StartCoroutine(StartConnectTimer());
    }

    IEnumerator StartConnectTimer()
    {
        // The timer can be started before Start has run, so the network reference is fetched here
        // if needed.
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        // Example: with connectTimeoutTime 10 the text counts 10, 9 and so on, rounded to the
        // nearest second, and shows 0 during the last half second.
        float timer = network.connectTimeoutTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            connectingText.text = $"{Helper.GetTerm("Menu/Connecting")}... {Mathf.RoundToInt(timer)}";
            yield return null;
        }

        network.CancelTryingToConnect();
        connectingText.text = Helper.GetTerm("Menu/ConnectTimeout");
        button_cancel.SetActive(false);
        button_ok.SetActive(true);
    }
}
