public enum EnvironmentProbeBoundsType
{
    Sphere,
    Box,
    Cylinder,
    Hemisphere,
    Collider
}
