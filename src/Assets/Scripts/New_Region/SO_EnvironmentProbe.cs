using UnityEngine;

[CreateAssetMenu(fileName = "EnvironmentProbe", menuName = "Raft/EnvironmentProbe")]
public class SO_EnvironmentProbe : ScriptableObject
{
    public bool customAmbientColors;
    public Gradient skyGradient = new Gradient();
    public Gradient equatorGradient = new Gradient();
    public Gradient groundGradient = new Gradient();
    public float ambientModifier = 1f;
    [Range(0f, 1f)] public float reflectionMultiplier = 1f;
    [Range(0f, 1f)] public float reflectionMultiplierNone = 1f;
    public float particleIntensityModifier = 1f;
}
