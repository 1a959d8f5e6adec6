public enum UniqueWeatherType
{
    Default,
    Calm,
    Rain,
    Storm
}
