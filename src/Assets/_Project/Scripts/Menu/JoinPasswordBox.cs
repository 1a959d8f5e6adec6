using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class JoinPasswordBox : MenuBox
{
    [HideInInspector] public CSteamID openedViaFriendJoinArgument;

    [SerializeField][Header("Components")] private InputField inputfield_Password;
    [SerializeField] private JoinGameBox joinGameBox;

    public override void Open()
    {
        base.Open();
        inputfield_Password.text = string.Empty;
    }

    //Button OnClick
    public void Button_Join()
    {
        joinGameBox.Join(openedViaFriendJoinArgument, inputfield_Password.text);
        Close();
    }
}
