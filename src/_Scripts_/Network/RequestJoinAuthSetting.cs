public enum RequestJoinAuthSetting
{
    ALLOW_NONE,
    ALLOW_FRIENDS,
    ALLOW_ALL
}
