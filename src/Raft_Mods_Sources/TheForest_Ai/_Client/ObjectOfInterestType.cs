public enum ObjectOfInterestType
{
    MamaBear_Lure,
    MamaBear_Cave
}
