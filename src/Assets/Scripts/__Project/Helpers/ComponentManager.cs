public static class ComponentManager<T> where T : class
{
    public static T Value { get; set; }
}
