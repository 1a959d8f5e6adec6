public partial class RemoteConfigManager
{
    public struct userAttributes
    {
    }

    public struct appAttributes
    {
    }
}
