using UnityEngine;

public class TabButtonGameMode : TabButton
{
    [SerializeField] private GameMode buttonGameMode;

    public GameMode ButtonGameMode => buttonGameMode;

    public override void OnSelected()
    {
        base.OnSelected();
        GameModeValueManager.SelectCurrentGameMode(buttonGameMode);
    }
}
