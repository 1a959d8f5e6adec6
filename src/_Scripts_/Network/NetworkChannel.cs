public enum NetworkChannel
{
    Channel_Game,
    Channel_Session
}
