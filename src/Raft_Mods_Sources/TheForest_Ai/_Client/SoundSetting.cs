public enum SoundSetting
{
    Play,
    Stop
}
