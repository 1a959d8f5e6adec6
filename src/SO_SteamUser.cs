using UnityEngine;

[CreateAssetMenu(fileName = "SteamUser", menuName = "Raft/SteamUser")]
public class SO_SteamUser : ScriptableObject
{
    public enum UserLevel
    {
        USER,
        ADMIN,
        DEVELOPER
    }

    [SerializeField] private ulong id;
    public UserLevel userLevel = UserLevel.USER;

    public ulong ID => id;
}
