public partial class Reciever_Antenna
{
    private enum AntennaLightState
    {
        Off,
        Green,
        Red
    }
}
