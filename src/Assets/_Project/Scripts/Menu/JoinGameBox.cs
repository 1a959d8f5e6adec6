using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class JoinGameBox : MenuBox
{
    public JoinPasswordBox joinPasswordBox;
    public ConnectingBox connectingBox;

    [SerializeField][Header("Components")] private InputField inputfield_HostID;
    [SerializeField] private InputField inputfield_Password;
    [SerializeField] private Button joinButton;
    [SerializeField] private Text text_hostName;

    private Dravelin_Network network;

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    public override void Open()
    {
        base.Open();
        Button_Refresh();
    }

    //Button OnClick, InputField OnValueChanged
    public void Button_Refresh()
    {
        bool validHost = TryGetHostID(out CSteamID hostID);

        joinButton.interactable = validHost;
        text_hostName.text = validHost ? SteamFriends.GetFriendPersonaName(hostID) : string.Empty;
    }

    //Button OnClick
    public void Button_Join()
    {
        if (TryGetHostID(out CSteamID hostID))
        {
            Join(hostID, inputfield_Password.text);
        }
    }

    public void Join(CSteamID hostID, string password)
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        network.TryToJoinGame(hostID, password);

        connectingBox.gameObject.SetActive(true);
        connectingBox.StartConnectTimeoutTimer();
    }

    private bool TryGetHostID(out CSteamID hostID)
    {
        ulong id;
        hostID = new CSteamID(ulong.TryParse(inputfield_HostID.text.Trim(), out id) ? id : 0);

        return hostID.IsValid() && hostID != SteamUser.GetSteamID();
    }
}
