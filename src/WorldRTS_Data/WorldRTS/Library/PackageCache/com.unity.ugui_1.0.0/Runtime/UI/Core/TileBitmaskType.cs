public enum TileBitmaskType
{
    Pipe_Water,
    Pipe_Fuel
}
