public enum InitiateResult
{
    Success,
    Fail,
    Fail_NotHost,
    Fail_MissmatchAppBuildID,
    Fail_WrongPassword,
    Fail_TimeOut,
    Fail_AllowNoFriends,
    Fail_NotFriendWithHost,
    Fail_AlreadyOnServer,
    Fail_AlreadyConnecting
}
