public enum ReflectionType {
    None,
    Resolution8,
    Resolution16,
    Resolution32
}
