public enum SceneEvent
{
    JoinGame,
    LeaveGame,
    Change,
    Switch,
    Unload,
    SceneWillUnload,
    AreaChange,
    Quit,
    CleanupOnMainMenu,
    OnBackToMainMenu,
    OnSceneCleanup,
    OnRequestDestroyAllObjects,
    DeathCleanup,
    RegroupCleanup
}
