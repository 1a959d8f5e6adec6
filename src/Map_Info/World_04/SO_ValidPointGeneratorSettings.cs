using UnityEngine;

[CreateAssetMenu(fileName = "ValidPointGeneratorSettings", menuName = "Raft/ValidPointGeneratorSettings")]
public class SO_ValidPointGeneratorSettings : ScriptableObject
{
    public LayerMask layerMask;
    public int generationDistanceBetweenPoints = 2;
    public float minNormalAngle = 0.8f;
    public float maxNormalAngle = 1.01f;
    public float minPointY = 0.5f;
    public float maxPointY = 50f;
}
