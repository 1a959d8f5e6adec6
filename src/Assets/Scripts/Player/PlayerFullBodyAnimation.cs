public enum PlayerFullBodyAnimation
{
    None_0 = 0,
    IDLE = 1,
    PLAYING_INSTRUMENT = 2,
    Ziplining_4 = 4
}
