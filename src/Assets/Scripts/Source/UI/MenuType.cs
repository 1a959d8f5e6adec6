public enum MenuType
{
    None,
    Inventory,
    BuildMenu,
    PaintMenu,
    TextWriter,
    PauseMenu
}
