public enum ControllerType
{
    Default,
    Ground,
    Water
}
