public enum WeatherPoolType
{
    Default
}
