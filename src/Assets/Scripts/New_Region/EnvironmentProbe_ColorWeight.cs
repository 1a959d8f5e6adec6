/*
 * Pairs an environment color group with a weight and exposes every color and reflection value of
 * the group scaled by that weight, plus a whole scaled group built from them.
 */
using UnityEngine;

public struct EnvironmentProbe_ColorWeight
{
    public EnvironmentProbe_ColorGroup colorGroup;
    public float weight; //NOTE: Weighting of this environment sample
    public Color SkyColorWeighted
    {
        // Unity's Color times float scales all four channels, alpha included: sky (1, 0.8, 0.4, 1)
        // at weight 0.25 gives (0.25, 0.2, 0.1, 0.25).
        get { return colorGroup.skyColor * weight; }
    }
    public Color EquatorColorWeighted
    {
        get { return colorGroup.equatorColor * weight; }
    }
    public Color GroundColorWeighted
    {
        get { return colorGroup.groundColor * weight; }
    }
    public float ReflectionModifierWeighted
    {
        get { return colorGroup.reflectionModifier * weight; }
    }
    public float ReflectionModifierNoneWeighted
    {
        get { return colorGroup.reflectionModifierNone * weight; }
    }
    public  EnvironmentProbe_ColorGroup ColorGroupWeighted
    {
        get
        {
            // Builds a new group on each call.
            return new EnvironmentProbe_ColorGroup(SkyColorWeighted, EquatorColorWeighted, GroundColorWeighted, ReflectionModifierWeighted, ReflectionModifierNoneWeighted);
        }
    }
    public EnvironmentProbe_ColorWeight(Color skyColor, Color equatorColor, Color groundColor, float reflectionModifier, float reflectionModifierNone, float weight)
    {
        colorGroup = new EnvironmentProbe_ColorGroup(skyColor, equatorColor, groundColor, reflectionModifier, reflectionModifierNone);
        this.weight = weight;
    }
}
